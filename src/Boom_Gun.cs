using UnityEngine;

/// <summary>
/// Slot 4's weapon once its drum is empty: a grenade held on the gun with its fuse running. Gun
/// throws it by setting isThrow; from then on it flies and blows up as a Boom.
/// </summary>
public class Boom_Gun : Boom
{
    public bool isThrow;

    protected override void Start()
    {
        // The fuse runs from the moment it appears on the gun; the throw sets a fresh one.
        time = 3f;
    }

    protected override void Update()
    {
        if (GameManager.singleton.isPaused)
        {
            return;
        }
        if (!isThrow)
        {
            // Held too long, it goes off in the hand; Gun then finds it gone and resets slot 4.
            time -= Time.deltaTime;
            if (time <= 0)
            {
                Blast();
            }
            return;
        }
        if (transform.parent != null)
        {
            // Leaves the gun sprite, dropping the gun's aim rotation and flip.
            transform.parent = null;
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;
            Throw();
        }
        base.Update();
    }
}
