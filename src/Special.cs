using UnityEngine;

/// <see cref="Player.Special"/>
public class Special : MonoBehaviour
{
    /// <summary>
    /// Rising special-shot projectile, removed after 3 seconds.
    /// </summary>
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
