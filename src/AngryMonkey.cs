using UnityEngine;

/// <summary>
/// Throws pooled coconuts at random times within attackTime, which GameController sets.
/// </summary>
public class AngryMonkey : MonoBehaviour
{
    public Range attackTime = new Range();
    public Coconut coconutPrefab;
    public Vector2 throwVelocity;

    public void Requeue()
    {
        CancelInvoke("Attack");
        Invoke("Attack", Random.Range(attackTime.Min, attackTime.Max));
    }

    public void Disable()
    {
        CancelInvoke("Attack");
    }

    void Attack()
    {
        // Outside InGame nothing is queued, so attacks stop until Revive requeues them.
        if (GameController.Instance.State == GameController.GameState.InGame)
        {
            // A pooled coconut comes back inert from Coconut.OnEnable, so the throw turns its
            // physics on.
            GameObject coconut = Recycler.Instance.Spawn(coconutPrefab.gameObject, transform.position);
            Rigidbody2D body = coconut.GetComponent<Rigidbody2D>();
            body.simulated = true;
            body.velocity = throwVelocity;

            Requeue();
        }
    }
}
