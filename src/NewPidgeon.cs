/*
 * Enemy bird that starts 5 units past the camera's right edge, flies left at a configured speed
 * and can be steered through a queue of target heights. Each update eases horizontal speed toward
 * a target, follows the queued heights, tilts the sprite with vertical motion and may drop one
 * poop partway across the screen. DoDamage sprays parts and feathers and counts down lives, and
 * the hit that brings lives to zero starts a death fall that releases the pouch and drops coins.
 * The hat has its own single life, handled by ReduceHatHealth, which knocks the hat off and spawns
 * coins and a hat pickup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewPidgeon : CleanupEntity, Victim {
    public Transform model;
    public Transform rotateContainer;
    public Transform scaleContainer;
    public float flappingAcceleration;
    public float flappingDeceleration;
    public float maxVerticalSpeed;
    public float angleAcceleration;
    public float angleDeceleration;
    public float maxRotateAngle;

    public float verticalThreshold;
    public Rigidbody2D body;

    public SpriteRenderer hat;

    public SpriteRenderer bodySprite;
    public BodyPart partPrefab;

    public List<BodyPart> bodyPartPrefabs;
    public List<BodyPart> featherPrefabs;
    public ParticleSystem featherParticlePrefab;

    public float nBodyPartsOnHit;
    public float nFeathersOnHit;
    public Transform bloodyStreamPrefab;
    public ParticleSystem dieSystem;

    public float rotateSpeed;

    public Pouch pouchPrefab;
    public Transform pouchPosition;

    public List<AudioClip> impactSounds;
    public Transform hatBody;

    public List<Sprite> bodies;

    public Coin coinPrefab;
    /// <summary>
    /// Init replaces this from the config scale, so the starting value only holds until Init runs.
    /// </summary>
    int lives = 8;
    public HatCollection hatPrefab;
    public Poop poopPrefab;

    public Transform poopPosition;

    [InjectService]
    private Game game;
    [InjectService]
    private CameraController cameraController;
    [InjectService]
    private HatController hatController;

    /// <summary>
    /// The hat breaks on the first ReduceHatHealth call, because its effect fires only when this
    /// reaches exactly zero.
    /// </summary>
    int hatLives = 1;
    PidgeonConfig config;
    Vector2i moveDir = Vector2i.zero;
    float targetAngle;
    float targetMoveSpeed;
    Pouch pouch;
    /// <summary>
    /// Heights to fly through in order; index 0 is the current target, and movingVertically stays
    /// true while any remain.
    /// </summary>
    List<float> targetYs = new List<float>();
    /// <summary>
    /// Current tilt in degrees, built up and decayed by UpdateRotation.
    /// </summary>
    float angle;
    bool movingVertically;
    bool pooping;
    /// <summary>
    /// Fraction of the camera width, 0 at the left edge and 1 at the right, where the single poop
    /// drops.
    /// </summary>
    float poopPos;


    public override void Create() {
        base.Create();
    }

    /// <summary>
    /// Reads injected services, so it must run after creation. Lives scale with size but never fall
    /// below two: scale 1 gives 10 lives, and scale 0.1 rounds to 1 and is raised to 2.
    /// </summary>
    public void Init(PidgeonConfig cfg, BodyConfig bodyConfig, float y) {
        config = cfg;
        lives = Mathf.Max(Mathf.RoundToInt(config.scale * 10), 2);
        var rect = cameraController.GetCameraRect();
        transform.position = new Vector2(rect.xMax + 5, y);
        this.SetScale(cfg.scale);
        this.targetMoveSpeed = config.moveSpeed;
        this.body.velocity = new Vector2(-config.moveSpeed, 0);
        hat.sprite = config.sprite;
        
        bodySprite.sprite = bodyConfig.bodySprite;

        if (config.spawnPouch) {
            pouch = this.InstantiateEntity(pouchPrefab);
            pouch.Attach(this, cfg.scale);
        }

        // About one bird in ten gets a poop point.
        if (game.rand.Roll(0.1f)) {
            pooping = true;
            poopPos = game.rand.Range(0f, 1f);
        }
    }

    /// <summary>
    /// Adds a random change of up to 30 percent either way, plus 30 percent more on a one-in-ten
    /// roll: scale 1 with bonus -0.1 gives 0.9, or 1.2 if the roll also hits. Only the visual
    /// container is scaled, so lives and pouch size keep the unvaried config scale.
    /// </summary>
    public void SetScale(float scale) {
        float bonus = game.rand.Range(-0.3f, 0.3f);
        if (game.rand.Roll(0.1f)) {
            bonus += 0.3f;
        }
        scale *= (1 + bonus);
        scaleContainer.localScale = new Vector3(scale, scale, 1);
    }

    /// <summary>
    /// Sets the eased target and the current velocity together, so the new speed applies at once.
    /// </summary>
    public void SetMoveSpeed(float speed) {
        this.targetMoveSpeed = speed;
        this.body.velocity = new Vector2(-speed, 0);
    }

    public void SetLives(int lives) {
        this.lives = lives;
    }

    /// <summary>
    /// Vertical velocity is set here only when no move is in progress; otherwise the new height
    /// waits until earlier ones are passed.
    /// </summary>
    public void QueueTargetY(float y) {
        targetYs.Add(y);
        if (!movingVertically) {
            float diff = targetYs[0] - transform.position.y;
            body.velocity = body.velocity.ChangeY(Mathf.Sign(diff) * config.verticalSpeed);
            movingVertically = true;
        }
    }

    /// <summary>
    /// Every hit spends a life, but the death sequence starts only on the hit that lands exactly on
    /// zero. Later hits while falling still spawn effects without restarting it.
    /// </summary>
    public void DoDamage(Vector2 hitPoint, Vector2 impactDirection) {
        float angle;
        for (int i = 0; i < 5; i++) {
            var part = this.InstantiateEntity(partPrefab);
            angle = game.rand.Range(45f, 135f) * Mathf.Deg2Rad;
            part.Init(hitPoint, new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)));
        }

        // Parented to the model so the stream moves and tilts with the bird.
        var stream = Instantiate(bloodyStreamPrefab);
        stream.position = hitPoint;
        stream.parent = this.model;

        lives--;
        if (lives == 0) {
            StartDying();
        }

        // Adds an audio source on first use; pitch and volume are randomised per hit.
        var audioSource = GetComponent<AudioSource>();
        if (audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.pitch = game.rand.Range(0.5f, 1.5f);
        var volume = game.rand.Range(0.75f, 1f);
        audioSource.PlayOneShot(impactSounds[game.rand.Range(0, impactSounds.Count)], volume);

        for (int i = 0; i < nBodyPartsOnHit; i++) {
            SpawnBodyPart(this.bodyPartPrefabs[game.rand.Range(0, this.bodyPartPrefabs.Count)]);
        }

        for (int i = 0; i < nFeathersOnHit; i++) {
            SpawnBodyPart(this.featherPrefabs[game.rand.Range(0, this.featherPrefabs.Count)]);
        }

        var pSystem = Instantiate(featherParticlePrefab);
        pSystem.transform.position = hitPoint;
        pSystem.transform.localScale = new Vector3(0.5f, 1f, 0.5f);
        pSystem.Play();
    }

    /// <summary>
    /// The part's size range is multiplied by the config scale, so smaller birds shed smaller
    /// pieces; each part starts at the bird's position moving straight up.
    /// </summary>
    private void SpawnBodyPart(BodyPart bodyPartPrefab) {
        var part = this.InstantiateEntity(bodyPartPrefab);
        float angle = game.rand.Range(30f, 150f) * Mathf.Deg2Rad;
        var dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        part.minScale *= config.scale;
        part.maxScale *= config.scale;
        part.Init(this.transform.position, new Vector2(0, 1));
    }

    /// <summary>
    /// Gravity makes the bird drop. A pouch that is still held is detached and flung upward with a
    /// random sideways direction and spin, and the config's kill coins spawn at the hat's position.
    /// </summary>
    private void StartDying() {
        targetAngle = 60;
        targetMoveSpeed *= 3;
        body.gravityScale = 2;
        if (pouch != null) {
            pouch.body.isKinematic = false;
            pouch.transform.parent = null;
            pouch.body.velocity = new Vector2(game.rand.GetSign() * 1, 10);
            pouch.body.angularVelocity = game.rand.GetSign() * 300;
        }

        for (int i = 0; i < config.killCoinCount; i++) {
            SpawnCoin(this.hatBody.transform.position);
        }

        cameraController.Shake();
    }

    /// <summary>
    /// No pickup is made once the bird is more than one unit past the camera's left edge. The hat
    /// controller decides whether the hat is accepted, and only then is a collectible spawned.
    /// </summary>
    private void AddHat() {
        if (transform.position.x < cameraController.GetCameraRect().xMin - 1) {
            return;
        }
        var success = hatController.AddHat(this.config);
        if (success) {
            var spawnedHat = this.InstantiateEntity(hatPrefab);
            spawnedHat.Init(config, transform.position);
        }
    }

    /// <summary>
    /// With no vertical motion the tilt decays toward zero at 200 degrees per second without
    /// overshooting: angle 5 and dt 0.05 give a step of 10, capped to 5, ending at 0. While moving
    /// vertically the tilt grows 150 degrees per second with the motion, clamped to maxRotateAngle
    /// either way.
    /// </summary>
    void UpdateRotation(float dt) {
        var sgn = Mathf.Sign(body.velocity.y);
        if (Mathf.Abs(body.velocity.y) < Mathf.Epsilon) {
            float bonus = 200 * dt;
            if (bonus > Mathf.Abs(angle)) {
                bonus = Mathf.Abs(angle);
            }
            angle -= Mathf.Sign(angle) * bonus;
        } else {
            angle += sgn * 150 * dt;
            if (Mathf.Abs(angle) > maxRotateAngle) {
                angle = Mathf.Sign(angle) * maxRotateAngle;
            }
        }

        rotateContainer.localEulerAngles = new Vector3(0, 0, -angle);
    }

    public override void UpdateEntity(float dt) {
        base.UpdateEntity(dt);

        // Once dying, steering stops and the body just follows physics.
        if (lives <= 0) {
            return;
        }

        if (pooping) {
            // The poop drops once, as the bird passes left across the chosen point, and takes the
            // bird's horizontal velocity.
            if (transform.position.x < Mathf.Lerp(cameraController.GetCameraRect().xMin, cameraController.GetCameraRect().xMax, poopPos)) {
                pooping = false;
                var poop = this.InstantiateEntity(poopPrefab);
                poop.transform.position = this.poopPosition.position;
                poop.GetComponent<Rigidbody2D>().velocity = poop.GetComponent<Rigidbody2D>().velocity.ChangeX(body.velocity.x);
            }
        }

        if (movingVertically) {
            float diff = targetYs[0] - transform.position.y;
            // A sign mismatch between the remaining distance and the vertical velocity means the
            // target was reached or passed, so it is dropped and the next becomes current.
            if (Mathf.Sign(diff) != Mathf.Sign(body.velocity.y)) {
                targetYs.RemoveAt(0);
                if (targetYs.Count == 0) {
                    movingVertically = false;
                    diff = 0f;
                } else {
                    diff = targetYs[0] - transform.position.y;
                }
            }

            // Stops vertical motion when the queue empties; otherwise heads toward the current
            // target at the config's vertical speed.
            if (Mathf.Abs(diff) < Mathf.Epsilon) {
                body.velocity = body.velocity.ChangeY(0);
            } else {
                body.velocity = body.velocity.ChangeY(Mathf.Sign(diff) * config.verticalSpeed);
            }
        }
        var speed = Mathf.Abs(body.velocity.x);
        // The speed magnitude moves toward the target by at most 5 per update and keeps its
        // direction.
        speed = Mathf.MoveTowards(speed, targetMoveSpeed, 5);
        body.velocity = body.velocity.ChangeX(speed * Mathf.Sign(body.velocity.x));

        // Forgets a dead pouch so death does not release it again.
        if (pouch != null && pouch.IsDead()) {
            pouch = null;
        }
        UpdateRotation(dt);
        var rect = cameraController.GetCameraRect();

        // Flips the vertical direction at the camera's top and bottom margins.
        if (transform.position.y < rect.yMin + verticalThreshold && moveDir.y < 0) {
            moveDir.y = 1;
        }

        if (transform.position.y > rect.yMax - verticalThreshold && moveDir.y > 0) {
            moveDir.y = -1;
        }
    }

    

    /// <summary>
    /// Unparents the hat, moves it to the body-part layer and adds a physics body launched upward
    /// with random spin and a timed destroy. It then spawns the hat coins and offers a pickup
    /// through AddHat.
    /// </summary>
    public void ReduceHatHealth() {
        hatLives--;
        if (hatLives == 0) {
            hatBody.transform.parent = null;
            hatBody.transform.ChangeLayersRecursively(LayerMask.NameToLayer("Body Part"));
            var rb = hatBody.gameObject.AddComponent<Rigidbody2D>();
            rb.isKinematic = false;
            rb.velocity = new Vector2(0, 10);
            rb.angularVelocity = game.rand.GetSign() * 500;
            hatBody.gameObject.AddComponent<DestroyAfter>();
            for (int i = 0; i < config.hatCoinCount; i++) {
                SpawnCoin(this.hatBody.transform.position);
            }
            
            AddHat();
        }
    }

    public bool IsDying() {
        return lives <= 0;
    }

    private void SpawnCoin(Vector2 hitPoint) {
        var coin = this.InstantiateEntity(coinPrefab);
        coin.Init(hitPoint, new Vector2(0, 1f));
    }

    /// <summary>
    /// Arrows stuck in the bird are marked dead along with it.
    /// </summary>
    public override void DestroyEntity() {
        base.DestroyEntity();
        foreach (var arrow in gameObject.GetComponentsInChildren<NewArrow>()) {
            arrow.SetDead(true);
        }
    }

}
