/*
 * A floating text label: Start copies text into the TextMesh on the "Tail" sorting layer. It then
 * rises 0.1 units per second, stays opaque for 1 s and fades alpha from 1 to 0 over the next
 * second. After 2 s it destroys its material instance and itself.
 */
using UnityEngine;

public class ShowText : MonoBehaviour
{
    public string text;
    private float t = 2;
    private Material material;

    private void Start()
    {
        GetComponent<Renderer>().sortingLayerName = "Tail";
        GetComponent<TextMesh>().text = text;
        material = GetComponent<MeshRenderer>().material;
    }

    private void Update()
    {
        t -= Time.deltaTime;
        transform.position += Vector3.up * (Time.deltaTime * 0.1f);

        if (t > 0)
        {
            if (t > 1)
            {
                material.color = new Color(1, 1, 1, 1);
            }

            else
            {
                material.color = new Color(1, 1, 1, t);
            }
        }

        else
        {
            Destroy(material);
            Destroy(gameObject);
        }
    }
}
