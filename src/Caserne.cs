/*
 * Spawns a soldier every timeToRespawn seconds at the barrack, gives its IA child the attack and
 * defend targets that Build set, plays a selection sound and sends it toward the flag.
 */
using UnityEngine;

public class Caserne : MonoBehaviour
{

    public GameObject soldat;
    public GameObject flag;
    public Transform targetIAMain;
    public Transform targetIAProtect;
    public float timeToRespawn=10;

    private GameObject clone;
    private float time;
  
    void Start() { time = Time.time; }

    void Update()
    {
        //Respawn timer
        if (Time.time - time > timeToRespawn)
        {
            clone = Instantiate(soldat, transform.position, Quaternion.identity);
            Footmen script = clone.GetComponent<Footmen>();
            IA IAscript = script.GetComponentInChildren<IA>();

            //Barracks give directions to footman IA
            if(IAscript!=null)
            {
                IAscript.objectifMain = targetIAMain;
                IAscript.protectBase = targetIAProtect;
            }
            script.PlayAudio();
            script.SetRay(flag.transform.position);
            // The timer restarts at each spawn, so timeToRespawn, which Build can raise, is the
            // gap between soldiers.
            time = Time.time;
        }
    }
}
