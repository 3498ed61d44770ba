/*
 * Draws a mesh with a texture through a material that MaterialManager shares per source and
 * texture. In play mode it adds a MeshFilter and MeshRenderer and hands them the mesh and
 * material. In edit mode it leaves the renderer alone and draws the mesh itself each frame with
 * Graphics.DrawMesh. Geometry setters first copy the source mesh into a per-instance render mesh,
 * leaving the source unchanged. setColor clones the shared material into a private copy so only
 * this object changes; the render mesh and that copy are destroyed with the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CustomTexture : BaseMonoBehaviour
{
    public Texture texture;

    public Mesh mesh;

    public Material material;

    /// <summary>
    /// Material used for drawing: the shared cached material, or customizedMaterial after setColor.
    /// </summary>
    private Material _material;

    /// <summary>
    /// Private clone made on the first setColor and reused afterwards; it is owned here and
    /// destroyed in OnDestroy through MaterialManager.
    /// </summary>
    private Material customizedMaterial;

    /// <summary>
    /// Per-instance copy of mesh, null until the first geometry setter and destroyed in OnDestroy;
    /// getRenderMesh falls back to mesh while it is null.
    /// </summary>
    private Mesh renderMesh;

    public static int nCustomTextures = 0;

    private bool cached;

    private MeshFilter meshFilter;

    private static Dictionary<string, Material> materials = new Dictionary<string, Material>();

    private Vector2 bottomLeftUV = Vector2.zero;

    private Vector2 topRightUV = Vector2.one;

    private bool bounded;

    /// <summary>
    /// Chooses between renderer setup in play mode and per-frame DrawMesh in edit mode.
    /// </summary>
    protected bool playing;

    private Texture prevTexture;

    public static bool debugEncoding = false;

    /// <summary>
    /// Set only by setDebug; turns on logging and the normal gizmos.
    /// </summary>
    private bool debug;

    private int getTextureId()
    {
        if (this.texture == null)
        {
            return 0;
        }
        return this.texture.GetInstanceID();
    }

    public void OnEnable()
    {
        // Must be set before refresh, because createMaterial and createComponents branch on it.
        this.playing = Application.isPlaying;
        if (this.debug)
        {
            UnityEngine.Debug.Log("Enabling CustomTexture for " + this.gameObject.name + ", set playing to " + this.playing + "...");
        }
        this.refresh();
        // Counts enabled instances; it drops in OnDisable, which Unity also sends before OnDestroy.
        CustomTexture.nCustomTextures++;
    }

    public void OnDisable()
    {
        CustomTexture.nCustomTextures--;
    }

    /// <summary>
    /// Only the per-instance objects are destroyed here; the shared _material from the cache may be
    /// used by other instances with the same source and texture.
    /// </summary>
    public void OnDestroy()
    {
        if (this.renderMesh != null)
        {
            UnityEngine.Object.DestroyImmediate(this.renderMesh);
        }
        if (this.customizedMaterial != null)
        {
            MaterialManager.destroyMaterial(this.customizedMaterial);
        }
    }

    public void OnValidate()
    {
        this.refresh();
    }

    public virtual void refresh()
    {
        if (this.debug)
        {
            UnityEngine.Debug.Log("Refresh CustomTexture for " + this.gameObject.name + ", set playing to " + this.playing + "...");
        }
        this.createMaterial();
    }

    public string getTextureName()
    {
        return this.getTextureName(this.texture);
    }

    private string getTextureName(Texture texture)
    {
        // The name is the texture's instance id as text, not its asset name, so texture must not
        // be null.
        return string.Empty + texture.GetInstanceID();
    }

    private void createMaterial()
    {
        this.createComponents();
        // Without a texture, play mode hides the renderer and returns; in edit mode Update also
        // skips drawing.
        if (this.getTexture() == null)
        {
            if (this.playing)
            {
                base.GetComponent<Renderer>().enabled = false;
            }
            return;
        }
        this.cached = Application.isPlaying;
        if (this.debug)
        {
            UnityEngine.Debug.Log("Refreshing material for " + this.gameObject.name + " with texture " + this.getTexture().name);
        }
        // A new material is requested only when none is held or its main texture no longer
        // matches, for example after the texture field changes. A customized material therefore
        // stays only while its texture matches.
        if (this._material == null || this._material.mainTexture != this.getTexture())
        {
            if (this.material != null)
            {
                this._material = MaterialManager.createCachedMaterial(this.material, this.getTexture());
            }
            else
            {
                // With no material assigned, it builds one from this shader name, cached under the
                // shader name and texture.
                this._material = MaterialManager.createCachedMaterial(Shader.Find("Transparent/Double Sided"), this.getTexture());
            }
        }
        if (this.playing)
        {
            if (this.debug)
            {
                UnityEngine.Debug.Log("Create renderer for " + this.gameObject.name);
            }
            // Assigns the render mesh copy if one exists, else the source mesh.
            this.meshFilter.mesh = this.getRenderMesh();
            base.GetComponent<Renderer>().material = this._material;
            base.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            if (this.debug)
            {
                UnityEngine.Debug.Log("We are not playing for " + this.gameObject.name + " (" + Application.isPlaying + "), so do nothing...");
            }
            // Edit mode only looks up an existing MeshFilter and adds nothing.
            this.meshFilter = base.GetComponent<MeshFilter>();
        }
    }

    private void createComponents()
    {
        // Components are added only while playing, so editing in the editor never changes the
        // GameObject's component list.
        if (!this.playing)
        {
            return;
        }
        this.meshFilter = base.gameObject.AddMissingComponent<MeshFilter>();
        base.gameObject.AddMissingComponent<MeshRenderer>();
        base.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Writes this component's texture into the given material as its main texture, so that
    /// material itself is changed, then makes it the renderer's material.
    /// </summary>
    public void setMaterial(Material material)
    {
        this._material = material;
        if (this.debug)
        {
            UnityEngine.Debug.Log("Set material to " + this._material);
        }
        if (this.debug)
        {
            UnityEngine.Debug.Log("Material InstanceId is " + this._material.GetInstanceID());
        }
        this._material.mainTexture = this.getTexture();
        base.GetComponent<Renderer>().material = this._material;
        if (this.debug)
        {
            UnityEngine.Debug.Log("Assigned material instanceId is " + base.GetComponent<Renderer>().sharedMaterial.GetInstanceID());
        }
    }

    public Material getMaterial()
    {
        return this._material;
    }

    public void Update()
    {
        // In play mode the MeshRenderer draws the object, so this per-frame draw is for edit mode
        // only, using the transform's matrix and the object's layer.
        if (this.playing)
        {
            return;
        }
        if (this.getTexture() == null)
        {
            return;
        }
        Matrix4x4 localToWorldMatrix = this.transform.localToWorldMatrix;
        Graphics.DrawMesh(this.getRenderMesh(), localToWorldMatrix, this.getMaterial(), this.gameObject.layer);
    }

    /// <summary>
    /// Each geometry setter first makes sure the render mesh copy exists, so its write never
    /// reaches the source mesh.
    /// </summary>
    public virtual void setUV(Vector2[] uv)
    {
        this.generateRenderMesh();
        this.renderMesh.uv = uv;
    }

    public virtual void setUV2(Vector2[] uv2)
    {
        this.generateRenderMesh();
        this.renderMesh.uv2 = uv2;
    }

    public void setVertices(Vector3[] vertices)
    {
        this.generateRenderMesh();
        this.renderMesh.vertices = vertices;
    }

    public void setNormals(Vector3[] normals)
    {
        this.generateRenderMesh();
        this.renderMesh.normals = normals;
    }

    public void setTriangles(int[] triangles)
    {
        this.generateRenderMesh();
        this.renderMesh.triangles = triangles;
    }

    public void setColor(Color color, string colorName = "_Color")
    {
        // Refreshes _material first. On later calls _material is already the customized copy,
        // whose main texture matches, so createMaterial keeps it and the same copy is recolored.
        this.createMaterial();
        if (this._material == null)
        {
            return;
        }
        if (this.customizedMaterial == null)
        {
            // The clone is made once from the material current at that time and then reused; each
            // later call changes only the named color property.
            this.customizedMaterial = MaterialManager.createMaterial(this._material);
        }
        this.customizedMaterial.SetColor(colorName, color);
        if (this.debug)
        {
            UnityEngine.Debug.Log("Created custom material " + this.customizedMaterial + " with color " + color + "...");
        }
        this.setMaterial(this.customizedMaterial);
    }

    public Color getColor(string colorName = "_Color")
    {
        // Returns white until setColor has created the private material, whatever color the shared
        // material has.
        if (this.customizedMaterial == null)
        {
            return Color.white;
        }
        return this.customizedMaterial.GetColor(colorName);
    }

    protected void generateRenderMesh()
    {
        // Copies only the vertices, triangles, normals and uv of mesh, so mesh must be assigned
        // first; other channels such as uv2 are not copied. In play mode the copy replaces the
        // filter's mesh.
        if (this.renderMesh == null)
        {
            this.createComponents();
            this.renderMesh = new Mesh();
            this.renderMesh.vertices = this.mesh.vertices;
            this.renderMesh.triangles = this.mesh.triangles;
            this.renderMesh.normals = this.mesh.normals;
            this.renderMesh.uv = this.mesh.uv;
            if (this.playing)
            {
                this.meshFilter.mesh = this.renderMesh;
            }
        }
    }

    public Mesh getRenderMesh()
    {
        return (this.renderMesh == null) ? this.mesh : this.renderMesh;
    }

    public void setDebug()
    {
        this.debug = true;
    }

    public void OnDrawGizmos()
    {
        // Draws a fully transparent cube sized by local x and y scale and set 0.05 along z,
        // covering the object's area in the Scene view.
        Gizmos.color = new Color(0f, 0f, 0f, 0f);
        Gizmos.DrawCube(this.transform.position + new Vector3(0f, 0f, 0.05f), new Vector3(this.transform.localScale.x, this.transform.localScale.y, 0f));

        if (!this.debug)
        {
            return;
        }
        // With debug on, draws each vertex normal as a green line half a unit long in world space;
        // normals needs an entry for each vertex.
        Mesh renderMesh = this.getRenderMesh();
        Vector3[] vertices = renderMesh.vertices;
        Vector3[] normals = renderMesh.normals;
        Gizmos.color = Color.green;
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 point = this.transform.TransformPoint(vertices[i]);
            Vector3 normal = this.transform.TransformDirection(normals[i]);
            Gizmos.DrawLine(point, point + normal * 0.5f);
        }
    }

    public virtual Vector2 getSize()
    {
        // Size in texture pixels, or zero with no texture.
        if (this.texture == null)
        {
            return Vector2.zero;
        }
        return new Vector2(this.texture.width, this.texture.height);
    }

    /// <summary>
    /// Material creation, setMaterial and Update read the texture through this, so an override
    /// changes which texture is drawn.
    /// </summary>
    public virtual Texture getTexture()
    {
        return this.texture;
    }
}
