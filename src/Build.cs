/*
 * Tracks one building's life, damage sprites and destruction. Start points its own barrack at the
 * enemy barrack as the attack goal and at this building as the base to defend. Colliders tagged
 * tagWhoMakesDamages drain life while they stay in its trigger. Update swaps sprites by remaining
 * life and runs the death sequence once life drops below zero, which for a main building settles
 * the match through ControlUnit.victory.
 */
using UnityEngine;

public class Build : MonoBehaviour
{
    public bool isMainBuilding;
    public bool isHuman;
    public float life;
    public string tagWhoMakesDamages;
    public Caserne scriptCaserne;
    public Caserne scriptCaserneAdverse;
    public Sprite[] spriteEvo;

    private bool isDead;
    private float lifeStart;
    private int lastLife;
    private AudioSource[] audioHelp;
    private Animator anim;
    private SpriteRenderer spriteActual;

    void Start()
    {
        lifeStart = life;
        lastLife = (int)life;
        anim = GetComponent<Animator>();
        audioHelp = GetComponents<AudioSource>();
        spriteActual = GetComponent<SpriteRenderer>();

        //Give target to Barrack
        scriptCaserne.targetIAMain = scriptCaserneAdverse.transform;
        scriptCaserne.targetIAProtect = transform;
    }

    void Update()
    {
        //destroy building gameobject
        if (life < 0 && !isDead)
        {
            // !isHuman names the other side: a fallen non-human main building sets victory 1,
            // which ControlUnit shows as Human, and kills every unit tagged 'unselect'.
            if (isMainBuilding)
            {
                //Return Winner
                Debug.Log("The " + (!isHuman ? "Human" : "Orc") + " Team wins.");

                //unselect Elem + turn off other Barrack
                Camera.main.GetComponent<ControlUnit>().victory = !isHuman ? 1 : 2;
                scriptCaserneAdverse.enabled = false;

                foreach (GameObject unit in GameObject.FindGameObjectsWithTag(!isHuman ? "unselect" : "select"))
                    unit.GetComponent<Footmen>().Die();
            }
            else if (!isMainBuilding && scriptCaserne != null)
            {
                // A lost secondary building slows its own barrack, e.g. a 10 s spawn interval
                // becomes 12.5 s.
                scriptCaserne.timeToRespawn += 2.5f;
            }

            isDead = true;

            foreach (Collider2D col in GetComponents<Collider2D>())
                col.enabled = false;

            anim.SetBool("isDead", true);
        }

        //Loop Evolution
        for (int i = spriteEvo.Length; i != 0 && !GetSprite(i); i--) ;
    }

    /// <summary>
    /// Full life is split into spriteEvo.Length + 1 bands, and the loop in Update tries i from
    /// highest down, stopping at the first true. With lifeStart 100 and three sprites the step is
    /// 25: life below 25 shows spriteEvo[0], below 50 spriteEvo[1], below 75 spriteEvo[2], and 75
    /// or more leaves the sprite unchanged.
    /// </summary>
    bool GetSprite(int i)
    {
        if (lifeStart - (lifeStart / (spriteEvo.Length + 1)) * i > life)
        {
            spriteActual.sprite = spriteEvo[spriteEvo.Length - i];
            return true;
        }
        return false;
    }


    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag(tagWhoMakesDamages))
        {
            Footmen script = collision.GetComponent<Footmen>();
            life -= script.damage * Time.deltaTime;
            script.isAttack = true;

            if (isMainBuilding && !isHuman)
            {
                foreach(GameObject unit in GameObject.FindGameObjectsWithTag("unselect"))
                    unit.GetComponentInChildren<IA>().BeAttack = true;  
            }


            // lastLife is truncated, so going from 10 to 9.98 logs once and nothing more is logged
            // until life drops below 9.
            if (lastLife > life)
                Debug.Log(name + "[" + (int)life + "/" + lifeStart + "]" + "HP has been attacked.");

            lastLife = (int)life;

            if (!audioHelp[0].isPlaying)
                audioHelp[0].Play();
        }
        
    }

    void PlayDeadAudio(){ audioHelp[1].Play(); }

    void Death() { Destroy(gameObject); }
    
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag(tagWhoMakesDamages))
        {
            Footmen script = collision.GetComponent<Footmen>();
            script.isAttack = false;

            if (audioHelp[0].isPlaying)
                audioHelp[0].Stop();
        }

        // This sits outside the tag check, so any collider leaving clears BeAttack.
        if (isMainBuilding && !isHuman)
        {
            foreach (GameObject unit in GameObject.FindGameObjectsWithTag("unselect"))
                unit.GetComponentInChildren<IA>().BeAttack = false;
        }

    }

}
