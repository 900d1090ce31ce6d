/*
 * Steers the footman it sits under: toward protectBase while BeAttack is set and it is over 1 unit
 * away, otherwise toward objectifMain until a trigger contact switches it to chasing nearby
 * 'select' or 'Ally' objects.
 */
using UnityEngine;

public class IA : MonoBehaviour
{
    Footmen scriptParent;

    //objectif main
    public Transform objectifMain;
    private bool focusMainObjectif = true;

    //protect base
    public Transform protectBase;
    public bool BeAttack;

    void Start() { scriptParent = GetComponentInParent<Footmen>(); }

    void Update()
    {
        //Protect base
        if (BeAttack && Vector3.Distance(protectBase.position, transform.position) > 1)
        {
            scriptParent.SetRay(protectBase.position);
        }//focus on the main target
        else if (focusMainObjectif)
        {
            scriptParent.SetRay(objectifMain.position);
        }

    }

    void OnTriggerStay2D(Collider2D collision)
    {
        // Any collider in range pauses the main objective, even one it does not chase, until
        // something exits.
        focusMainObjectif = false;

        if (collision.CompareTag("select"))
        {
            scriptParent.SetRay(collision.transform.position);
        }
        else if (collision.CompareTag("Ally") && !BeAttack)
        {
            scriptParent.SetRay(collision.transform.position);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        focusMainObjectif = true;
        scriptParent.SetRay(objectifMain.position);

    }


}
