using UnityEngine;

public class chest : MonoBehaviour
{
    int colorNum;
    // Start is called before the first frame update
    void Start()
    {
       // Random palette color; the int Random.Range never returns the upper bound.
       colorNum = Random.Range(0, FindObjectOfType<GameManager>().Colors.Length);
        GetComponent<SpriteRenderer>().color = FindObjectOfType<GameManager>().Colors[colorNum];

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
