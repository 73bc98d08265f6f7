/*
 * Draws a fixed left-side panel of buttons, each showing one prefab at a time in the scene. Every
 * click runs the same steps. It finds all objects tagged "Finish" and destroys them, then
 * instantiates one entry of ListaPrefInst at the origin. It tags the copy "Finish" so the next
 * click removes it, and adds a Rotate component. The twenty "Modello" buttons keep Rotate's
 * default speed, while the five "Anim" buttons set it to 0. Start and Update hold no logic, so all
 * work happens in OnGUI.
 */
using UnityEngine;

public class GestorePresentazioni : MonoBehaviour
{
    /// <summary>
    /// Prefabs set in the Inspector, indexed by button order. Modello k reads index k-1 and Anim j
    /// reads index 19+j, so every button works only if the array holds at least 25 entries.
    /// </summary>
    [SerializeField]
    public GameObject[] ListaPrefInst;
    /// <summary>
    /// Scratch array holding the result of the latest tag search. It is reassigned at the start of
    /// every click branch and read only inside that branch, so it carries nothing from one click to
    /// the next.
    /// </summary>
    private GameObject[] ListPrefab;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Immediate-mode GUI that Unity may call several times per frame, once per GUI event.
    /// GUI.Button returns true only on the event that completes a click, so each branch below runs
    /// once per click, not once per frame.
    /// </summary>
    private void OnGUI()
    {
        // Background box from y 10 to y 800 (10 + 790). The lowest button, Anim 5 at y 770 with
        // height 20, ends at 790, inside the box.
        GUI.Box(new Rect(10, 10, 100, 790), "Modelli");
        // Every button sits at x 20 and is 80 by 20 pixels. Rows start at y 40 and step down by
        // 30, so Modello k is at y = 40 + 30*(k-1) up to Modello 14.
        if (GUI.Button(new Rect(20, 40, 80, 20), "Modello 1")) //Button rect and text
        {
            // Only active objects are returned, including the model spawned by the previous click.
            // When nothing is tagged yet, the array is empty and the loop does nothing.
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                // Destroy takes effect at the end of the current frame, so the old and new models
                // coexist briefly. The new one is never removed here because the search ran before
                // it was instantiated.
                Destroy(ListPrefab[i]);
            }
            // Modello 1 uses index 0, placed at the world origin with no rotation.
            GameObject obj = Instantiate(ListaPrefInst[0], new Vector3(0,0,0), Quaternion.identity);
            // "Finish" is one of Unity's built-in tags, so tagging needs no project setup; the tag
            // is what lets the next click's search find and clear this copy. obj.gameObject is obj
            // itself.
            obj.gameObject.tag = "Finish";
            // Rotate is attached at run time, not taken from the prefab, and keeps whatever
            // default speed Rotate declares.
            obj.AddComponent<Rotate>();
        }

        // Modello 2: index 1, y 70 = 40 + 1*30.
        if (GUI.Button(new Rect(20, 70, 80, 20), "Modello 2"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[1], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 100, 80, 20), "Modello 3"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[2], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        // Modello 4: index 3, y 130 = 40 + 3*30.
        if (GUI.Button(new Rect(20, 130, 80, 20), "Modello 4"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[3], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 160, 80, 20), "Modello 5"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[4], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 190, 80, 20), "Modello 6"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[5], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 220, 80, 20), "Modello 7"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[6], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 250, 80, 20), "Modello 8"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[7], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        // Modello 9: index 8, y 280 = 40 + 8*30.
        if (GUI.Button(new Rect(20, 280, 80, 20), "Modello 9"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[8], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 310, 80, 20), "Modello 10"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[9], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 340, 80, 20), "Modello 11"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[10], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 370, 80, 20), "Modello 12"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[11], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 400, 80, 20), "Modello 13"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[12], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        // Modello 14: index 13, y 430, the last row on the 30-pixel grid starting at 40.
        if (GUI.Button(new Rect(20, 430, 80, 20), "Modello 14"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[13], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        // This row sits 40 pixels below the previous one instead of 30. From here on, position n
        // (counting Anim buttons as 21 to 25) is at y = 50 + 30*(n-1); for example Modello 15 is
        // at 50 + 420 = 470.
        if (GUI.Button(new Rect(20, 470, 80, 20), "Modello 15"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[14], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 500, 80, 20), "Modello 16"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[15], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 530, 80, 20), "Modello 17"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[16], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 560, 80, 20), "Modello 18"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[17], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        if (GUI.Button(new Rect(20, 590, 80, 20), "Modello 19"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[18], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        // Modello 20 is the last model button and reads index 19; the Anim buttons below continue
        // from index 20.
        if (GUI.Button(new Rect(20, 620, 80, 20), "Modello 20"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[19], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
        }

        // Anim buttons clear the scene and spawn exactly as the Modello buttons do, but read
        // indexes 20 to 24 and stop the rotation.
        if (GUI.Button(new Rect(20, 650, 80, 20), "Anim 1"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[20], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
            // Speed is zeroed right after the component is added. The object still carries Rotate
            // but with speed 0, unlike the Modello branches, which leave the default.
            obj.GetComponent<Rotate>().speed = 0;
        }

        if (GUI.Button(new Rect(20, 680, 80, 20), "Anim 2"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[21], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
            obj.GetComponent<Rotate>().speed = 0;
        }

        if (GUI.Button(new Rect(20, 710, 80, 20), "Anim 3"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[22], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
            obj.GetComponent<Rotate>().speed = 0;
        }

        if (GUI.Button(new Rect(20, 740, 80, 20), "Anim 4"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[23], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
            obj.GetComponent<Rotate>().speed = 0;
        }

        // Anim 5 reads index 24, the highest index used. At y 770 (50 + 30*24) it is the bottom
        // row.
        if (GUI.Button(new Rect(20, 770, 80, 20), "Anim 5"))
        {
            ListPrefab = GameObject.FindGameObjectsWithTag("Finish");
            for (int i = 0; i < ListPrefab.Length; i++)
            {
                Destroy(ListPrefab[i]);
            }
            GameObject obj = Instantiate(ListaPrefInst[24], new Vector3(0, 0, 0), Quaternion.identity);
            obj.gameObject.tag = "Finish";
            obj.AddComponent<Rotate>();
            obj.GetComponent<Rotate>().speed = 0;
        }
    }
}
