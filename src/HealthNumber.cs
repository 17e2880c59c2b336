/*
 * Floats its text up from the spawn point with a speed that grows by a factor of e³ each second,
 * and destroys the object after 3 seconds.
 */
using UnityEngine;
using TMPro;

public class HealthNumber : MonoBehaviour
{
    public TextMeshPro text;
    Vector3 firstPos;
    float speed;
    float y;
    // Use this for initialization
    void Start()
    {
        firstPos = transform.position;
        speed = 0.1f;
        Destroy(gameObject, 3);
    }

    // Update is called once per frame
    void Update()
    {
        speed += speed * Time.deltaTime * 3;
        y += speed * Time.deltaTime;
        transform.position = firstPos + new Vector3(0, y);
    }
    void SetNumber(int number)
    {
        text.text = number.ToString("0");
    }

}
