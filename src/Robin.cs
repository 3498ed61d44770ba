/*
 * Player character: arrow keys move it inside the camera rectangle, the mouse aims the bow and
 * flips the sprite, and a left click fires an arrow at the cursor. Touching a coin adds money and
 * restores health, while any other non-player collision drains health for 0.3 seconds. When health
 * runs out it saves the money for the game over screen, finalises the hat controller and bleeds
 * continuously. Five seconds later the game over scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Robin : UpdatableEntity {

    [InjectService]
    private Game game;
    [InjectService]
    private CameraController cameraController;
    [InjectService]
    private HatController hatController;

    public float acceleration;
    public float deceleration;
    public float maxSpeed;

    public Rigidbody2D body;

    public NewArrow arrowPrefab;
    public SpriteRenderer bow;



    public float hitHealthSpeed;
    public float coinBonusMultiplier;
    public List<AudioClip> bowSounds;
    public AudioClip chirpSound;
    public BodyPart bloodPrefab;
    public Transform bloodyStreamPrefab;

    public Transform flipContainer;

    /// <summary>
    /// Money collected, copied to GameOverData when dying.
    /// </summary>
    int mulla;
    float health = 1f;

    /// <summary>
    /// Starts at the minimum float so nothing drains before the first hit.
    /// </summary>
    float lastHitTime = float.MinValue;
    bool dying = false;
    float dieTimeLeft = 5;
    /// <summary>
    /// Limits bow sounds to one per 0.25 seconds; chirps reset it too.
    /// </summary>
    float lastBowSoundPlay = 0;
    public override void UpdateEntity(float dt) {

        if (dying) {
            dieTimeLeft -= dt;
            if (dieTimeLeft <= 0) {
                SceneManager.LoadScene("gameover");
            }
        }

        var mousePos = cameraController.camera.ScreenToWorldPoint(Input.mousePosition);
        var mouseSgn = (mousePos.x < transform.position.x) ? -1 : 1;
        flipContainer.localScale = new Vector3(mouseSgn, 1, 1);

        Vector2 dir = Vector2.zero;
        if (Input.GetKey(KeyCode.LeftArrow)) {
            dir.x--;
        }
        if (Input.GetKey(KeyCode.RightArrow)) {
            dir.x++;
        }
        if (Input.GetKey(KeyCode.DownArrow)) {
            dir.y--;
        }
        if (Input.GetKey(KeyCode.UpArrow)) {
            dir.y++;
        }
        dir = dir.normalized;

        // With no key held, speed shrinks by deceleration per second in the same direction,
        // stopping at zero. Held keys add acceleration per frame along the normalized direction,
        // capped at maxSpeed, so diagonal moves are no faster than straight ones.
        if (dir.magnitude < Mathf.Epsilon) {
            var mag = body.velocity.magnitude;
            mag -= deceleration * dt;
            if (mag < 0) {
                mag = 0;
            }
            body.velocity = body.velocity.normalized * mag;
        }
        else {
            var mod = dir * acceleration;
            body.velocity += mod;
            if (body.velocity.magnitude > maxSpeed) {
                body.velocity = body.velocity.normalized * maxSpeed;
            }
        }

        var rect = cameraController.GetCameraRect();
        // At each camera edge only the outward velocity component is cancelled, so the player can
        // still slide along the edge or move back inside.
        if (transform.position.x <= rect.xMin) {
            if (body.velocity.x < 0) {
                body.velocity = body.velocity.ChangeX(0);
            }
        }
        if (transform.position.x >= rect.xMax) {
            if (body.velocity.x > 0) {
                body.velocity = body.velocity.ChangeX(0);
            }
        }
        if (transform.position.y <= rect.yMin) {
            if (body.velocity.y < 0) {
                body.velocity = body.velocity.ChangeY(0);
            }
        }
        if (transform.position.y >= rect.yMax) {
            if (body.velocity.y > 0) {
                body.velocity = body.velocity.ChangeY(0);
            }
        }

        if (Input.GetMouseButtonDown(0)) {
            var arrow = this.InstantiateEntity(arrowPrefab);
            var arrowDir = cameraController.camera.ScreenToWorldPoint(Input.mousePosition) - transform.position;
            arrow.Init(transform.position, arrowDir);
            if (Time.time > lastBowSoundPlay + 0.25f) {
                lastBowSoundPlay = Time.time;
                PlaySound(bowSounds[game.rand.Range(0, bowSounds.Count)], 0.7f);
            }
        }

        // Random chirp: with dt 0.016 the roll must be below 0.00625, about once every 160 frames
        // on average.
        if (game.rand.Range(0f, 1f) * dt < 0.0001f) {
            lastBowSoundPlay = Time.time;
            PlaySound(chirpSound, 0.3f);
        }

        var arrowDirection = GetArrowDirection();
        // Vector2.Angle is unsigned, so the sign comes from whether the aim points below the
        // player.
        float angle = Vector2.Angle(new Vector2(1, 0), arrowDirection);
        if (arrowDirection.y < 0) {
            angle = -angle;
        }

        this.bow.transform.rotation = Quaternion.Euler(0, 0, angle);

        // Health drains only while the last hit is under 0.3 seconds old, and the dying flag makes
        // StartDying run once.
        if (lastHitTime >= Time.time - 0.3f) {
            health -= hitHealthSpeed * dt;
            if (health <= 0 && !dying) {
                StartDying();
            }
        }
    }

    private void StartDying() {
        dying = true;
        GameOverData.money = mulla;
        StartCoroutine(DeathRoutine());
        
        hatController.Finalize();
    }

    /// <summary>
    /// Never ends by itself: ten blood drops 0.2 seconds apart, then a blood stream attached to the
    /// player, repeated until the scene changes.
    /// </summary>
    IEnumerator DeathRoutine() {
        while (true) {
            for (int i = 0; i < 10; i++) {
                var part = this.InstantiateEntity(bloodPrefab);
                var angle = game.rand.Range(45f, 135f) * Mathf.Deg2Rad;
                part.Init(transform.position + (Vector3)game.rand.onUnitCircle * game.rand.Range(0.1f, 0.5f), new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)));
                yield return new WaitForSeconds(0.2f);
            }
            var stream = Instantiate(bloodyStreamPrefab);
            stream.position = transform.position + (Vector3)game.rand.onUnitCircle * game.rand.Range(0.1f, 0.5f);
            stream.parent = transform;
        }
    }

    private void PlaySound(AudioClip audioClip, float volume) {
        var audioSource = GetComponent<AudioSource>();
        if (audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.PlayOneShot(audioClip, volume);
    }

    private Vector2 GetArrowDirection() {
        var v = (Vector3) cameraController.ScreenToWorldPoint(Input.mousePosition);
        var arrowDir = v - transform.position;
        arrowDir.Normalize();
        return arrowDir;
    }

    /// <summary>
    /// Uses the root object so hits on child colliders count. Coins are consumed, and anything that
    /// is not another Robin counts as a hit.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D collision) {
        var obj = collision.collider.transform.root;
        var coin = obj.GetComponent<Coin>();
        if (coin != null){
            AddMulla(coin.GetValue());
            coin.Explode();
        }
        else if (obj.GetComponent<Robin>() == null){
            lastHitTime = Time.time;
        }
    }

    /// <summary>
    /// Health gains value times coinBonusMultiplier, capped at 1: value 5 with multiplier 0.02 adds
    /// 0.1.
    /// </summary>
    public void AddMulla(int value) {
        mulla += value;
        health = Mathf.Clamp01(health + value * coinBonusMultiplier);
    }

    public int GetMullas() {
        return mulla;
    }

    /// <summary>
    /// Drain can push health below zero, so the reported value is clamped to 0 to 1.
    /// </summary>
    public float GetHealth() {
        return Mathf.Clamp01(health);
    }
}
