using UnityEngine;

/// <summary>
/// Rising special-shot projectile, removed after 3 seconds.
/// </summary>
/// <see cref="Player.Special"/>
public class Special : MonoBehaviour
{
    private float t;

    private void Update()
    {
        transform.position += Vector3.up * (Time.deltaTime * 100);
        t += Time.deltaTime;

        if (t > 3f)
        {
            Destroy(gameObject);
        }
    }
}
