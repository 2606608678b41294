/*
 * Controls the player monkey. Each frame it reads input flags set by input scripts, then moves,
 * jumps on a sine arc and slides. It routes catches and lethal coconut hits to GameController, and
 * it owns the headphones, boots and extra-basket components. Animator parameters Move, Jump, Slide
 * and Dead hold the movement and life state, and IsAlive reads Dead.
 */
using System;
using UnityEngine;

public class Monkey : MonoBehaviour
{
    public float moveSpeed;

    public float jumpAmplitude;
    public float jumpSpeed;

    public float slideSpeed;
    public float slideTime;

    public Sprite[] happyFaces;
    public Sprite[] sadFaces;
    public Sprite[] scaredFaces;
    public Sprite[] angryFaces;
    public Sprite[] deadFaces;

    public AudioClip[] slideSound;
    public AudioClip catchSound;
    public AudioClip jumpSound;
    public AudioClip hitSound;
    public AudioClip bonusPick;

    public Transform dizzyStarsPrefab;
    public SpriteRenderer face;
    public Transform monkeyHead;

    Animator animator;

    float groundPosition;

    float jumpTime;

    /// <summary>
    /// Kept between frames so a slide continues in the last walking direction.
    /// </summary>
    int direction;

    Headphones headphones;
    Boots boots;
    ExtraBasket extraBasket;

    Transform dizzyStars;

    AudioSource stepsAudioSource;

    public bool MoveRight { get; set; }
    public bool MoveLeft { get; set; }
    public bool Jump { get; set; }
    public bool Sprint { get; set; }

    public bool BootsEnabled
    {
        get
        {
            return boots.enabled;
        }

        set
        {
            // The component is already enabled, so setting enabled again would not rerun OnEnable;
            // Reset restarts it instead. Setting false runs OnDisable.
            if (boots.enabled && value)
            {
                boots.Reset();
            }

            boots.enabled = value;
        }
    }

    public bool HeadphonesEnabled
    {
        get
        {
            return headphones.enabled;
        }

        set
        {
            if (headphones.enabled && value)
            {
                headphones.Reset();
            }
    
            headphones.enabled = value;
        }
    }

    public bool ExtraBasketEnabled
    {
        get
        {
            return extraBasket.enabled;
        }

        set
        {
            if (extraBasket.enabled && value)
            {
                extraBasket.Reset();
            }

            extraBasket.enabled = value;
        }
    }

    void Start()
    {
        // The starting height is the ground line every jump returns to.
        groundPosition = transform.position.y;
        animator = GetComponent<Animator>();
        headphones = GetComponent<Headphones>();
        boots = GetComponent<Boots>();
        extraBasket = GetComponent<ExtraBasket>();
        stepsAudioSource = GetComponent<AudioSource>();
    }
    
    void Update()
    {
        if (GameController.Instance.State == GameController.GameState.Pause)
        {
            return;
        }

        if (!animator.GetBool("Slide"))
        {
            if ((MoveLeft || MoveRight) && IsAlive())
            {
                float speedMultiplier = boots.enabled ? 1.5f : 1f;
                // If both keys are held, left wins.
                direction = MoveLeft ? -1 : 1;

                transform.Translate(direction * moveSpeed * speedMultiplier * Time.deltaTime, 0f, 0f);

                animator.SetBool("Move", true);
                animator.SetFloat("MoveSpeed", direction * moveSpeed * speedMultiplier);
            }
            else
            {
                animator.SetBool("Move", false);
            }

            // Jump is consumed so a held key gives one jump; a jump can only start from the
            // ground, phase 0.
            if (Jump && animator.GetInteger("Jump") == 0 && IsAlive())
            {
                SoundManager.Instance.PlaySoundFx(jumpSound);
                jumpTime = 0f;
                animator.SetInteger("Jump", 1);
                Jump = false;
            }
        }

        if (animator.GetInteger("Jump") > 0)
        {
            // jumpTime runs from 0 to π as the arc's phase: with jumpSpeed π the jump lasts one
            // second.
            jumpTime += jumpSpeed * Time.deltaTime;

            // The peak at π/2 switches the animator to its falling phase 2.
            if (jumpTime >= Mathf.PI / 2)
            {
                animator.SetInteger("Jump", 2);
            }

            if (jumpTime >= Mathf.PI)
            {
                // Resetting to 0 before placing makes the sine 0, so the monkey lands exactly on
                // groundPosition.
                jumpTime = 0f;
                animator.SetInteger("Jump", 0);
            }

            float newPosition = groundPosition + Mathf.Sin(jumpTime) * jumpAmplitude;
            Helpers.SetTransformPositionY(transform, newPosition);
        }

        if (animator.GetBool("Slide"))
        {
            // While sliding, input is ignored and the monkey keeps moving at slideSpeed in the
            // stored direction.
            transform.Translate(direction * slideSpeed * Time.deltaTime, 0f, 0f);
        }

        if (SoundManager.Instance.SoundFx)
        {
            // Step sounds play only while walking on the ground, not while jumping or sliding.
            if (animator.GetBool("Move") && !animator.GetBool("Slide") && animator.GetInteger("Jump") == 0)
            {
                if (!stepsAudioSource.isPlaying)
                {
                    stepsAudioSource.Play();
                }
            }
            else
            {
                stepsAudioSource.Stop();
            }
        }

        // Keeps the monkey within x from -10 to 10.
        if (transform.position.x < -10f)
        {
            Helpers.SetTransformPositionX(transform, -10f);
        }

        if (transform.position.x > 10f)
        {
            Helpers.SetTransformPositionX(transform, 10f);
        }
    }
    
    void OnTriggerEnter2D(Collider2D collider)
    {
        // Boots make peels harmless. The early return stops a peel from being checked as a bonus,
        // even when no slide starts.
        if (!boots.enabled && collider.CompareTag("BananaPeel"))
        {
            // A slide starts only when walking on the ground and not already sliding; StopSliding
            // ends it after slideTime.
            if (animator.GetInteger("Jump") == 0 && !animator.GetBool("Slide") && animator.GetBool("Move"))
            {
                SetFaceExpression(FaceExpression.Scared);
                animator.SetBool("Slide", true);
                SoundManager.Instance.PlaySoundFx(slideSound[UnityEngine.Random.Range(0, slideSound.Length)]);
                Invoke("StopSliding", slideTime);
            }

            return;
        }

        if (collider.CompareTag("HelmetBonus"))
        {
            SoundManager.Instance.PlaySoundFx(bonusPick);
            HeadphonesEnabled = true;
            Destroy(collider.gameObject);
        }
        else if (collider.CompareTag("BootsBonus"))
        {
            SoundManager.Instance.PlaySoundFx(bonusPick);
            BootsEnabled = true;
            Destroy(collider.gameObject);
        }
        else if (collider.CompareTag("LifeBonus"))
        {
            SoundManager.Instance.PlaySoundFx(bonusPick);
            IAPManager.Instance.Lifes ++;
            IAPManager.Instance.SaveInventory();
            Destroy(collider.gameObject);
        }
        else if (collider.CompareTag("BasketBonus"))
        {
            SoundManager.Instance.PlaySoundFx(bonusPick);
            ExtraBasketEnabled = true;
            Destroy(collider.gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first contact point is checked; otherCollider is the monkey's own part that was
        // hit.
        var contact = collision.contacts[0];
        
        if (contact.collider.CompareTag("Banana"))
        {
            if (contact.otherCollider.CompareTag("BasketTarget"))
            {
                if (IsAlive())
                {
                    GameController.Instance.OnBananaCatch(contact.otherCollider.gameObject);
                    SetFaceExpression(FaceExpression.Happy);
                    SoundManager.Instance.PlaySoundFx(catchSound);
                }

                // The banana is removed even when the monkey is dead, so it can't stay on the
                // basket.
                Destroy(contact.collider.gameObject);
            }
        }
        else if (contact.collider.CompareTag("Coconut"))
        {
            if (contact.otherCollider.CompareTag("BasketTarget"))
            {
                if (IsAlive())
                {
                    GameController.Instance.OnCoconutCatch(contact.otherCollider.gameObject);
                    SetFaceExpression(FaceExpression.Sad);
                }

                Destroy(contact.collider.gameObject);
            }
            else if (!headphones.enabled && contact.otherCollider.CompareTag("MonkeyHead"))
            {
                // Slow coconuts, such as ones resting on the head, are harmless.
                if (!contact.collider.GetComponent<Coconut>().IsDeadly())
                {
                    return;
                }
                
                if (IsAlive())
                {
                    // Headphones are already off on this path, so these are the only other
                    // power-ups to shut down.
                    BootsEnabled = false;
                    ExtraBasketEnabled = false;
                    // The dead face must be set before Dead becomes true, because
                    // SetFaceExpression does nothing once the monkey is not alive.
                    SetFaceExpression(FaceExpression.Dead);
                    animator.SetBool("Dead", true);
                    GameController.Instance.OnMonkeyDead();
                    SoundManager.Instance.PlaySoundFx(hitSound);
                }
            }
        }
    }

    void StopSliding()
    {
        SetFaceExpression(FaceExpression.Happy);
        animator.SetBool("Slide", false);
    }

    void OnDeadAnimationComplete()
    {
        dizzyStars = Instantiate(dizzyStarsPrefab, monkeyHead.position + new Vector3(0f, 0.5f, 0f), Quaternion.identity, monkeyHead);
    }

    public void Revive()
    {
        if (dizzyStars != null)
        {
            Destroy(dizzyStars.gameObject);
        }
        dizzyStars = null;
        // Dead is cleared first so the following happy face is not blocked.
        animator.SetBool("Dead", false);
        SetFaceExpression(FaceExpression.Happy);
    }

    public void SetFaceExpression(FaceExpression expression)
    {
        if (IsAlive())
        {
            switch (expression)
            {
                case FaceExpression.Angry:
                    face.sprite = angryFaces[UnityEngine.Random.Range(0, angryFaces.Length)];
                    break;

                case FaceExpression.Sad:
                    face.sprite = sadFaces[UnityEngine.Random.Range(0, sadFaces.Length)];
                    break;

                case FaceExpression.Happy:
                    face.sprite = happyFaces[UnityEngine.Random.Range(0, happyFaces.Length)];
                    break;

                case FaceExpression.Scared:
                    face.sprite = scaredFaces[UnityEngine.Random.Range(0, scaredFaces.Length)];
                    break;

                case FaceExpression.Dead:
                    face.sprite = deadFaces[UnityEngine.Random.Range(0, deadFaces.Length)];
                    break;
            }
        }
    }

    public bool IsAlive()
    {
        return !animator.GetBool("Dead");
    }

    public enum FaceExpression
    {
        Angry,
        Sad,
        Happy,
        Scared,
        Dead
    }
}
