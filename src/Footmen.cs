/*
 * Drives one footman: moving to a destination, picking one of eight facing sectors for the
 * Animator's Direction integer, taking trigger damage and dying. SetRay is the single entry for
 * orders from ControlUnit, Caserne and IA; it stores the destination and sets the moving pose.
 * Update then chooses idle or attack poses, moves, and checks for death.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Footmen : MonoBehaviour
{

    public float speed;
    public float life = 5;
    public float damage = 1;
    public bool isAttack;
    public string tagWhoMakesDamages;
    public AudioSource[] selectionAudio;
    public AudioSource deadAudio;
    public bool isDead;

    private Vector3 ray;
    private float angle;
    private Animator anim;
    private int lastLife;
    private float lifeStart;
    void Awake()
    {
        lifeStart = life;
        lastLife = (int)life;
        ray = Vector3.zero;
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// Idle, Animate and Attack use the same eight sectors with offsets 0–7, 8–15 and 16–23;
    /// sectors on the axes span 40° and diagonals 50°.
    /// </summary>
    void Idle()
    {
        if (angle >= 340 || angle < 20)
        {
            anim.SetInteger("Direction", 0);
        }
        else if (angle >= 20 && angle < 70)
        {
            anim.SetInteger("Direction", 1);
        }
        else if (angle >= 70 && angle < 110)
        {
            anim.SetInteger("Direction", 2);
        }
        else if (angle >= 110 && angle < 160)
        {
            anim.SetInteger("Direction", 3);
        }
        else if (angle >= 160 && angle < 200)
        {
            anim.SetInteger("Direction", 4);
        }
        else if (angle >= 200 && angle < 250)
        {
            anim.SetInteger("Direction", 5);
        }
        else if (angle >= 250 && angle < 290)
        {
            anim.SetInteger("Direction", 6);
        }
        else if (angle >= 290 && angle < 340)
        {
            anim.SetInteger("Direction", 7);
        }
    }

    public void Animate()
    {
        // Vector2.Angle gives 0–180 from the unit's up, and the cross product's z sign, for an
        // unrotated unit the sign of the target's x offset, folds the left side into 180–360: a
        // target to the right gives 90, one to the left 270.
        angle = Vector2.Angle(ray - transform.position, transform.up);
        if (Vector3.Cross(ray - transform.position, transform.up).z < 0)
        {
            angle = 360 - angle;
        }

        if (angle >= 340 || angle < 20)
        {
            anim.SetInteger("Direction", 8);
        }
        else if (angle >= 20 && angle < 70)
        {
            anim.SetInteger("Direction", 9);
        }
        else if (angle >= 70 && angle < 110)
        {
            anim.SetInteger("Direction", 10);
        }
        else if (angle >= 110 && angle < 160)
        {
            anim.SetInteger("Direction", 11);
        }
        else if (angle >= 160 && angle < 200)
        {
            anim.SetInteger("Direction", 12);
        }
        else if (angle >= 200 && angle < 250)
        {
            anim.SetInteger("Direction", 13);
        }
        else if (angle >= 250 && angle < 290)
        {
            anim.SetInteger("Direction", 14);
        }
        else if (angle >= 290 && angle < 340)
        {
            anim.SetInteger("Direction", 15);
        }

    }

    /// <summary>
    /// Reuses the angle from the last SetRay; Update calls this only while isAttack is set.
    /// </summary>
    public void Attack()
    {
        if(angle >= 340 || angle < 20)
        {
            if(isAttack)
                anim.SetInteger("Direction", 16);
        }
        else if (angle >= 20 && angle < 70 && isAttack)
        {
            anim.SetInteger("Direction", 17);
        }
        else if (angle >= 70 && angle < 110 && isAttack)
        {
            anim.SetInteger("Direction", 18);
        }
        else if (angle >= 110 && angle < 160 && isAttack)
        {
            anim.SetInteger("Direction", 19);
        }
        else if (angle >= 160 && angle < 200 && isAttack)
        {
            anim.SetInteger("Direction", 20);
        }
        else if (angle >= 200 && angle < 250 && isAttack)
        {
            anim.SetInteger("Direction", 21);
        }
        else if (angle >= 250 && angle < 290 && isAttack)
        {
            anim.SetInteger("Direction", 22);
        }
        else if (angle >= 290 && angle < 340 && isAttack)
        {
            anim.SetInteger("Direction", 23);
        }
    }

    public void PlayAudio()
    {
        // The int overload excludes the upper bound, so any index is valid but the array must not
        // be empty.
        int i = Random.Range(0,selectionAudio.Length);
        selectionAudio[i].Play();
    }

    public void SetRay(Vector3 Target)
    {
        //Target unit manager
        if (isDead) return;

        ray = Target;
        Animate();
    }

    void Update()
    {
        //idle anim
        if (ray == transform.position && !isAttack && !isDead)
        {
            // Unity's Vector3 == is approximate, so the idle pose starts once MoveTowards reaches
            // the destination.
            Idle();
        }

        //set attack anim
        if (isAttack && !isDead)
        {
            Attack();
        }

        //Move unit
        if (ray != Vector3.zero && !isDead)
        {
            // Vector3.zero means no order yet; speed is a distance per frame.
            transform.position = Vector3.MoveTowards(transform.position, ray, speed);
        }

        //destroy unit
        if (life < 0 && !isDead)
        {
            // Life of exactly zero does not kill.
            Die();
        }
    }

    public void Die()
    {
        anim.SetTrigger("isDead");
        // Direction -1 leaves every pose, and disabling colliders ends trigger damage both ways.
        anim.SetInteger("Direction", -1);

        isDead = true;

        foreach(Collider2D col in GetComponents<Collider2D>())
            col.enabled = false;
    }

    void PlayingDeadAudio(){ deadAudio.Play(); }

    void Death() { Destroy(gameObject); }
    
    void OnTriggerStay2D(Collider2D collision)
    {
        // Objects named ColliderIA are skipped so an IA sensor deals no damage.
        if (collision.CompareTag(tagWhoMakesDamages) && collision.gameObject.name != "ColliderIA")
        {
            Footmen script = collision.GetComponent<Footmen>();
            life -= script.damage * Time.deltaTime;
            // The attacker keeps its attack pose only while this unit has more than 1 life left.
            script.isAttack = life > 1;

            // As in Build, lastLife is truncated, giving one message per whole point lost.
            if (lastLife > life)
                Debug.Log(name + "[" + (int)life + "/" + lifeStart + "]" + "HP has been attacked.");

            lastLife = (int)life;
        }
    }
}
