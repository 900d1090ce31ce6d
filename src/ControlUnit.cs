/*
 * Turns mouse input into orders for the player's selected footmen until Build sets victory, then
 * shows the winner and reloads the scene on R. Elem holds the selection; a left click both selects
 * and issues a move, and clicking an enemy keeps steering the selection onto it every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ControlUnit : MonoBehaviour
{
    private Vector3 ray;
    private List<GameObject> Elem = new List<GameObject>();
    private bool stayFocus;
    private GameObject target;
    public int victory;
    public Text victoryText;

    void Start() { }

    /// <summary>
    /// Prunes destroyed or dead entries in place; i-- keeps the entry shifted into slot i from
    /// being skipped.
    /// </summary>
    void MoveUnits(Vector3 direction)
    {
        //loop in unitList
        for (int i = 0; i < Elem.Count; i++)
        {
            //unit move
            if (Elem[i] != null && !Elem[i].GetComponent<Footmen>().isDead)
            {
                Elem[i].GetComponent<Footmen>().SetRay(direction);
            }
            else
            {
                Elem.RemoveAt(i);
                i--;
            }
        }

    }

    void Update()
    {
        if (victory == 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                //get mouse position
                ray = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // With z zeroed the point lies in the 2D plane, and a raycast with zero direction
                // tests only what is under the cursor.
                ray.z = 0;

                //raycast from mouse position
                RaycastHit2D hit = Physics2D.Raycast(ray, Vector2.zero);

                //Select unit
                if (hit.collider != null && hit.collider.CompareTag("select"))
                {
                    // Ctrl adds to the selection; duplicates are not checked.
                    if (!Input.GetKey(KeyCode.LeftControl))
                        Elem.Clear();

                    Elem.Add(hit.collider.gameObject);
                }

                //Lock IA Focus
                if (Elem.Count > 0 && hit.collider != null && hit.collider.CompareTag("unselect"))
                {
                    stayFocus = true;
                    target = hit.collider.gameObject;
                }
                // Clicking anything other than an enemy drops the focus lock.
                if (hit.collider == null || !hit.collider.CompareTag("unselect")) { stayFocus = false; }

                //Select sound unit
                if (Elem.Count > 0 && Elem[0] != null) Elem[0].GetComponent<Footmen>().PlayAudio();

                // Runs after selection, so clicking a unit also sends the selection to the click
                // point.
                MoveUnits(ray);
            }

            //Focus on target who's selected with mousebutton 0
            if (stayFocus && target != null)
            {
                // Re-issued every frame so the selection follows a moving target until it is
                // destroyed.
                MoveUnits(target.transform.position);
            }
            else if (target != null)
            {
                stayFocus = false;
            }

            //unselect unit with right button mouse
            if (Input.GetMouseButtonDown(1))
            {
                Elem.Clear();
            }

        }
        else
        {
            //Winning message
            victoryText.text = "The " + (victory != 1 ? "Orc" : "Human") + " Team wins.";
            // victory 1 reads Human and any other non-zero value reads Orc, matching the values
            // Build writes.
            victoryText.text += "\n<size=15> Press R to retry </size>";

            if (Input.GetKeyDown(KeyCode.R))
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }

        //Quit app
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }
}
