/*
 * Tests CustomTexture and its helpers, which give an object a mesh renderer showing a texture
 * through a material shared per texture. Textured builds such an object and lets callers add more
 * components in the same build. The tests then read the renderer's material, MaterialManager's
 * cached material, the colour set by a colorizer, the textures the random pickers choose, and the
 * pixels TextureColors writes.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class TextureTests {
	public TextureTests() { Frames.Reset(); }

	/// A CustomTexture with its fields filled before it wakes, as in a loaded scene; more components by the caller.
	internal static CustomTexture Textured(Texture texture, System.Action<GameObject> more = null) {
		CustomTexture ct = null;
		Frames.Build(() => {
			ct = new GameObject("textured").AddComponent<CustomTexture>();
			ct.texture = texture;
			ct.mesh = new Mesh();
			ct.material = new Material("Sprites/Default");
			more?.Invoke(ct.gameObject);
		});
		return ct;
	}

	[Fact]
	public void CustomTextureAddsItsRendererAndSharesOneMaterialPerTexture() {
		Texture tex = new Texture();
		CustomTexture a = Textured(tex), b = Textured(tex), c = Textured(new Texture());
		Renderer ra = a.GetComponent<MeshRenderer>();
		Assert.True(ra.enabled);
		Assert.Same(a.mesh, a.GetComponent<MeshFilter>().mesh);
		Assert.Same(tex, ra.material.mainTexture);
		// Objects with the same texture share one material, and a different texture gets its own.
		// A null texture leaves the renderer disabled.
		Assert.Same(ra.material, b.GetComponent<Renderer>().material);
		Assert.NotSame(ra.material, c.GetComponent<Renderer>().material);
		Assert.False(Textured(null).GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void SetColorGivesTheObjectItsOwnMaterialAndLeavesTheSharedOneAlone() {
		Texture tex = new Texture();
		CustomTexture a = Textured(tex), b = Textured(tex);
		Material shared = a.getMaterial();
		// Colouring one object gives it its own copy of the material with the same texture, so the
		// shared material and the other object stay white.
		a.setColor(Color.red);
		Material own = a.GetComponent<Renderer>().material;
		Assert.NotSame(shared, own);
		Assert.Same(tex, own.mainTexture);
		Assert.Equal(Color.red, own.GetColor("_Color"));
		Assert.Equal(Color.red, a.getColor());
		Assert.Equal(Color.white, shared.GetColor("_Color"));
		Assert.Same(shared, b.GetComponent<Renderer>().material);
		Assert.Equal(Color.white, b.getColor());
	}

	[Fact]
	public void MaterialManagerRebuildsACachedMaterialThatWasDestroyed() {
		Material source = new Material("Unlit");
		Texture tex = new Texture();
		Material first = MaterialManager.createCachedMaterial(source, tex);
		Assert.Same(first, MaterialManager.createCachedMaterial(source, tex));
		// Once destroyed, the cached material compares equal to null. The next request for the
		// same source and texture builds a new material and caches that one.
		Object.DestroyImmediate(first);
		Material rebuilt = MaterialManager.createCachedMaterial(source, tex);
		Assert.False(rebuilt == null);
		Assert.Same(tex, rebuilt.mainTexture);
		Assert.Same(rebuilt, MaterialManager.createCachedMaterial(source, tex));
	}

	[Fact]
	public void ColorizerAppliesItsColourWhenItChangesAndResetsToTheStartColour() {
		CustomTextureColorizer col = null;
		CustomTexture ct = Textured(new Texture(), g => {
			col = g.AddComponent<CustomTextureColorizer>();
			col.color = Color.red;
		});
		// The colour is applied on the frame after it is set or changed. Reset returns it to the
		// colour held at start.
		Frames.Step();
		Assert.Equal(Color.red, ct.getColor());
		col.color = Color.green;
		Frames.Step();
		Assert.Equal(Color.green, ct.getColor());
		col.Reset();
		Frames.Step();
		Assert.Equal(Color.red, ct.getColor());
	}

	[Fact]
	public void RandomTexturesPickOnWakingAndAnotherNeverRepeatsTheCurrentOne() {
		Texture[] texs = { new Texture(), new Texture(), new Texture() };
		CustomRandomTexture r = null;
		CustomWeightedRandomTexture w = null;
		CustomTexture plain = Textured(null, g => (r = g.AddComponent<CustomRandomTexture>()).textures = texs);
		CustomTexture weighted = Textured(null, g => {
			w = g.AddComponent<CustomWeightedRandomTexture>();
			w.textures = new[] {
				new CustomWeightedRandomTexture.WeightedTexture { texture = texs[0], weight = 0 },
				new CustomWeightedRandomTexture.WeightedTexture { texture = texs[1], weight = 1 },
				new CustomWeightedRandomTexture.WeightedTexture { texture = texs[2], weight = 3 } };
		});
		// Both pickers have already chosen a texture on waking.
		Assert.Same(texs[r.getCurrentTextureIndex()], plain.GetComponent<Renderer>().material.mainTexture);
		Assert.Same(texs[w.getCurrentTextureIndex()], weighted.texture);
		for(int i = 0; i < 30; i++) {
			int before = r.getCurrentTextureIndex();
			r.setRandomOtherTexture();
			// The plain picker never keeps its current texture.
			Assert.NotEqual(before, r.getCurrentTextureIndex());
			Assert.Same(texs[r.getCurrentTextureIndex()], plain.texture);
			w.setRandomTexture();
			// Weight 0 keeps texture 0 from ever being drawn, so only 1 and 2 remain, and the
			// other of one is always the second: 3 - 1 = 2, 3 - 2 = 1.
			Assert.NotEqual(0, w.getCurrentTextureIndex());
			before = w.getCurrentTextureIndex();
			w.setRandomOtherTexture();
			Assert.Equal(3 - before, w.getCurrentTextureIndex());
		}
		// With weight on the current texture alone, it stays instead of drawing for ever.
		Textured(null, g => {
			w = g.AddComponent<CustomWeightedRandomTexture>();
			w.textures = new[] {
				new CustomWeightedRandomTexture.WeightedTexture { texture = texs[0], weight = 0 },
				new CustomWeightedRandomTexture.WeightedTexture { texture = texs[1], weight = 2 } };
		});
		// Runs on a background thread joined for up to 2 s, so a draw that never ends fails the
		// test instead of hanging it.
		System.Threading.Thread draw = new System.Threading.Thread(w.setRandomOtherTexture) { IsBackground = true };
		draw.Start();
		Assert.True(draw.Join(2000));
		Assert.Equal(1, w.getCurrentTextureIndex());
	}

	[Fact]
	public void TextureColorsAreRowMajorAndQuantizedTo8Bits() {
		TextureColors colors = new TextureColors(4, 3);
		colors[1, 2] = new Color(0.5f, 1, 0);
		Texture2D tex = new Texture2D(4, 3);
		colors.Apply(tex);
		// Texture2D's private pixels array is read by reflection to see what Apply wrote.
		Color32[] pixels = (Color32[])typeof(Texture2D).GetField("pixels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tex);
		// Row-major with width 4, cell (1, 2) is index 2 × 4 + 1 = 9. 0.5 × 255 = 127.5 is stored
		// as 128, and reading the cell back gives 128 / 255.
		Assert.Equal(128, pixels[9].r);
		Assert.Equal(128 / 255f, colors[1, 2].r);
		// A cell that was never set stays zero.
		Assert.Equal(0, colors[2, 1].g);
	}
}
