/*
 * Runs a tap-to-match game on a grid of 10 columns by 15 rows, where cell index i sits at column i
 * % 10 and row i / 10. Start places 100 chests in random cells. Each fixed step prunes destroyed
 * chests, adds a chest to a random empty cell after a pause with no touch, and checks the combo
 * and win states. Tapping an empty cell casts four rays and queues same-coloured chests for
 * removal when the touch ends. Tapping a chest adds one more chest instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour
{
    public GameObject chest;
    /// <summary>
    /// Every spawned chest. Destroyed ones read as null until RemoveNull drops them. A count of 150
    /// means the grid is full.
    /// </summary>
    public List<GameObject> num=new List<GameObject>();
    public GameObject upRayObject;
    public GameObject down;
    public GameObject left;
    public GameObject right;
    public Color[] Colors;
    Color upc;
    Color downc;
    Color leftc;
    Color rightc;
    LineRenderer upl;
    LineRenderer downl;
    LineRenderer leftl;
    LineRenderer rightl;
    /// <summary>
    /// First chest struck by each ray, in the order up, down, left, right, skipping rays that miss,
    /// so it holds zero to four entries.
    /// </summary>
    private List<GameObject> hit=new List<GameObject>();
    /// <summary>
    /// Spacing between cell centres, so cell (x, y) sits at (x * 1.08, y * 1.08).
    /// </summary>
    private float offset = 1.08f;

    public GameObject splashPrefab;

    /// <summary>
    /// Chests queued by DestroyC when a touch starts and destroyed when it ends.
    /// </summary>
    List<GameObject> destroy = new List<GameObject>();
    public Text text;
    public Text combo;
    /// <summary>
    /// Cell indices 0–149, where index = row * 10 + column.
    /// </summary>
    int[] chestindex = new int[150];
    int x;
    int y;
    int cx;
    int cy;
    int[] empty;
    int count;
    /// <summary>
    /// Fixed steps since the last touch or timed spawn.
    /// </summary>
    int t;
    int c;
    Vector2 pos;
    Vector3 m;
    public LayerMask chestLayer;
    int delay;
    int colorIndex;
    int restart;
    int magicCount;
    int paintIndex;
    int destroyIndex;
    // Start is called before the first frame update
    void Start()
    {
        upl = upRayObject.GetComponent<LineRenderer>();
        downl = down.GetComponent<LineRenderer>();
        leftl = left.GetComponent<LineRenderer>();
        rightl = right.GetComponent<LineRenderer>();

        // Identity fill, shuffle, then Gen using the first 100 entries, so 100 distinct random
        // cells get chests and 50 stay empty.
        for (int i = 0; i < chestindex.Length; i++)
        {
            chestindex[i] = i;
        }
        Shuffle();
        Gen();
       
    }

    // Update is called once per frame
    void Update()
    {
        Click();
    }
    private void FixedUpdate()
    {
        RemoveNull();
        RemoveSame();
        text.text = num.Count.ToString();
        t++;
        // After 61 fixed steps without a touch, one chest is added, unless the grid is already
        // full.
        if (t>60 && num.Count<150)
        {
            scan();
            GenChest();
            t = 0;
        }
        MatchLastPair();
        ComboBonus();
        win();
    }
    void Gen()
    {
        for (int i = 0; i < 100; i++)
        {
            y = chestindex[i] / 10;
            x = chestindex[i] % 10;
            num.Add(Instantiate(chest, new Vector2(x * offset, y * offset), Quaternion.identity));
        }

    }
    void Shuffle()
    {
        // Each position swaps with a random position anywhere in the array, so no cell index is
        // lost or repeated.
        for (int i = 0; i < chestindex.Length; i++)
        {
            int rnd = Random.Range(0, chestindex.Length);
            int temp = chestindex[i];
            chestindex[i] = chestindex[rnd];
            chestindex[rnd] = temp;
        }
    }
    void Click()
    {
        if (Input.touchCount==1)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {

                t = 0;
                m = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                // Piecewise rounding turns a world coordinate into a grid index despite the 1.08
                // spacing. For example, column 4's centre 4.32 gives (int)4.62 = 4, and row 14's
                // centre 15.12 gives (int)14.52 = 14. A value exactly on a boundary, such as 5,
                // 9.5, 4, 7 or 11, leaves x or y at its previous value.
                if (m.x < 5f)
                {
                    x = (int)(m.x + 0.3f);
                }
                if (m.x < 9.5 && m.x > 5f)
                {
                    x = (int)m.x;
                }
                if (m.x > 9.5f)
                {
                    x = 9;
                }
                if (m.y < 4f)
                {
                    y = (int)(m.y + 0.3f);
                }
                if (m.y > 4f && m.y < 7f)
                {
                    y = (int)m.y;
                }
                if (m.y < 11f && m.y > 7f)
                {
                    y = (int)(m.y - 0.2f);
                }
                if (m.y > 11f)
                {
                    y = (int)(m.y - 0.6f);
                }
                // Snaps the touch to that cell's centre, which the overlap test and the ray
                // origins use.
                pos = new Vector2(x * offset, y * offset);

                if (!Physics2D.OverlapCircle(pos, 0.3f, chestLayer))
                {
                    GenRay(pos);
                    Instantiate(splashPrefab, pos, Quaternion.identity);
                    DestroyC();                    
                }
       
               else
                {
                    // Tapping a chest adds one chest at an empty cell. Starting at -1 means the
                    // following magic() call always leaves the combo at 0.
                    magicCount = -1;
                    scan();
                    for (int i = 0; i < 1; i++)
                    {
                        GenChest(); 
                    }
                }
                // Compares the colours saved by the latest GenRay. Colours from an earlier tap
                // persist for rays that missed this time.
                magic();
            }
            if(Input.touches[0].phase == TouchPhase.Ended)
            {
                // Releasing the touch hides all four lines and destroys everything queued in
                // destroy.
                upl.enabled = false;
                downl.enabled = false;                
                leftl.enabled = false;                
                rightl.enabled = false;
            
                Destroy(GameObject.Find("start(Clone)"));
                for (int i = 0; i < destroy.Count; i++)
                {
                    Destroy(destroy[i]);
                }
                hit.Clear();
                destroy.Clear();
            }
            }

        }
    void GenRay(Vector2 vector2)
    {
        // Each ray that hits records the chest's colour, adds the chest to hit, and draws its line
        // from the tapped cell to that chest. A miss hides the line.
        RaycastHit2D up = Physics2D.Raycast(vector2, Vector2.up);
        if (up)
        {
            upl.enabled = true;
            upc = up.collider.gameObject.GetComponent<SpriteRenderer>().color;
            hit.Add(up.collider.gameObject);
            upl.SetPosition(0, pos);
            upl.SetPosition(1, up.collider.gameObject.transform.position);
        }
        else
        {
            upl.enabled = false;
            upl.SetPosition(1, pos);
        }
        RaycastHit2D down = Physics2D.Raycast(vector2, Vector2.down);
        if (down)
        {
            downl.enabled = true;
            downc = down.collider.gameObject.GetComponent<SpriteRenderer>().color;
            hit.Add(down.collider.gameObject);
            downl.SetPosition(0, pos);
            downl.SetPosition(1, down.collider.gameObject.transform.position);
        }
        else
        {
            downl.enabled = false;
            downl.SetPosition(1, pos);
        }
        RaycastHit2D left = Physics2D.Raycast(vector2, Vector2.left);
        if (left)
        {
            leftl.enabled = true;
            leftc = left.collider.gameObject.GetComponent<SpriteRenderer>().color;
            hit.Add(left.collider.gameObject);
            leftl.SetPosition(0, pos);
            leftl.SetPosition(1, left.collider.gameObject.transform.position);
        }
        else
        {
            leftl.enabled = false;
            leftl.SetPosition(1, pos);
        }
        RaycastHit2D right = Physics2D.Raycast(vector2, Vector2.right);
        if (right)
        {
            rightl.enabled = true;
            rightc = right.collider.gameObject.GetComponent<SpriteRenderer>().color;
            hit.Add(right.collider.gameObject);
            rightl.SetPosition(0, pos);
            rightl.SetPosition(1, right.collider.gameObject.transform.position);
        }
        else
        {
            rightl.enabled = false;
            rightl.SetPosition(1, pos);
        }
    }
    void DestroyC()
    {
        // The three loops together compare every pair among up to four hits. Both chests of each
        // same-coloured pair are queued, so a chest in several pairs is queued more than once.
        for (int i = 1; i < hit.Count; i++)
        {
            if (hit[0].GetComponent<SpriteRenderer>().color == hit[i].GetComponent<SpriteRenderer>().color)
            {
                destroy.Add(hit[0]);
                destroy.Add(hit[i]);
                
            }
        }
        for (int i = 2; i < hit.Count; i++)
        {
            if (hit[1].GetComponent<SpriteRenderer>().color == hit[i].GetComponent<SpriteRenderer>().color)
            {
                destroy.Add(hit[1]);
                destroy.Add(hit[i]);
                
            }
        }
        for (int i = 3; i < hit.Count; i++)
        {
            if (hit[2].GetComponent<SpriteRenderer>().color == hit[i].GetComponent<SpriteRenderer>().color)
            {
                destroy.Add(hit[2]);
                destroy.Add(hit[i]);

            }
        }


        
    }
    void RemoveNull()
    {
        // Unity compares destroyed objects equal to null, which is how removed chests are found
        // here.
        for (int i = 0; i < num.Count; i++)
        {
            if (num[i] == null)
            {
                num.Remove(num[i]);
            }
        }
      
    }
    void RemoveSame()
    {
        // Removes later repeats of the objects at the first three positions of destroy, thinning
        // the duplicates DestroyC queued.
        for (int i = 1; i < destroy.Count; i++)
        {
            if (destroy[0] == destroy[i])
            {
                destroy.Remove(destroy[i]);
            }
        }
        for (int i = 2; i < destroy.Count; i++)
        {
            if (destroy[1] == destroy[i])
            {
                destroy.Remove(destroy[i]);
            }
        }
        for (int i = 3; i < destroy.Count; i++)
        {
            if (destroy[2] == destroy[i])
            {
                destroy.Remove(destroy[i]);
            }
        }
    }
   void GenChest()
    {
        // With no empty cell recorded, nothing spawns.
        if (empty.Length == 0)
        {
            return;
        }
        // Picks a random recorded empty cell and decodes it the same way as Gen.
        int rnd = Random.Range(0, empty.Length);
        cx = empty[rnd] % 10;
        cy = empty[rnd] / 10;
        num.Add(Instantiate(chest, new Vector2(cx * offset, cy * offset), Quaternion.identity));
    }
    void scan()
    {
        // Sizes empty to the number of free cells and fills it with the indices of cells where the
        // overlap test finds no chest.
        count = 150 - num.Count;
        empty = new int[count];
        c = 0;
        for (int i = 0; i < 150; i++)
        {
            cy = i / 10;
            cx = i % 10;
            if (Physics2D.OverlapCircle(new Vector2(cx * offset, cy * offset), 0.3f,chestLayer) == false)
            {
                empty[c] = i;
                c++;
            }
            if (c > count - 1)
            {
                c = 0;
            }

        }
    }
    void win()
    {
        new WaitForSeconds(1);
        // An empty board is refilled with all 150 chests, which then triggers the full-board
        // branch.
        if (num.Count==0)
        {
            for (int i = 0; i < 150; i++)
            {
                y = i / 10;
                x = i % 10;
                num.Add(Instantiate(chest, new Vector2(x * offset, y * offset), Quaternion.identity));
            }
        }
       

        // A full board runs ChangeC every fixed step until the scene reloads.
        if (num.Count == 150)
        {
          ChangeC();
        }
    }
    void ChangeC()
    {
        // Every eleventh call paints all 150 chests one colour, stepping through Colors and
        // wrapping to the first. The fifth repaint reloads scene 0. delay is shared with
        // ComboBonus.
        delay++;
        if (delay > 10)
        {
            for (int i = 0; i < 150; i++)
            {
                num[i].GetComponent<SpriteRenderer>().color = Colors[colorIndex];
            }
            colorIndex++;
            if (colorIndex > Colors.Length-1)
            {
                colorIndex = 0;
            }
            delay = 0;
            restart++;

        }
        if (restart==5)
        {
            SceneManager.LoadScene(0);
        }
    }
    void MatchLastPair()
    {
        // Makes the last two chests the same colour, so they can still be matched.
        if (num.Count==2)
        {
            num[1].GetComponent<SpriteRenderer>().color = num[0].GetComponent<SpriteRenderer>().color;
        }
    }
    void magic()
    {
        // Raises the combo when the up and down colours match, or the left and right ones do. Any
        // other tap on an empty cell resets it to 0.
        if (upc==downc|| leftc==rightc)
        {
            magicCount++;
        }
        else
        {
            magicCount = 0;
        }
    }
    void ComboBonus()
    {
        // Shows the combo count in the combo text.
        combo.text = magicCount.ToString();
        // Once painting has passed the last chest, the combo resets and chests are destroyed one
        // by one in list order, advancing every second step.
        if (paintIndex> num.Count-1)
        {
            t = 0;
            magicCount = 0;
            delay++;
            if (delay > 1)
            {
                destroyIndex++;
                delay = 0;
            }
            if (destroyIndex< num.Count)
            {
                Destroy(num[destroyIndex]);
            }
            else
            {
                destroyIndex = 0;
            }
        }
        // A combo above 8 paints chests in list order with the last up-ray colour, advancing one
        // chest every second fixed step. Resetting t keeps timed spawns paused meanwhile.
        if (magicCount > 8)
        {
            t = 0;
            delay++;
            if (delay > 1)
            {
                paintIndex++;
                delay = 0;
            }
            if (paintIndex < num.Count)
            {
                num[paintIndex].GetComponent<SpriteRenderer>().color = upc;
            }
           
        }
    }
}
