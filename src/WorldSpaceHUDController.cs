/*
 * Shows a floating points label above a basket each time GameController reports a catch, reusing
 * pooled label objects through Recycler.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldSpaceHUDController : MonoBehaviour
{
    public GameObject pointsPrefab;

    void Start()
    {
        GameController.Instance.FruitCatch += OnFruitCatch;
    }

    void OnFruitCatch(GameObject basket, int points)
    {
        // Spawned half a unit above the basket, as a child of this transform.
        GameObject pointsGameObject = Recycler.Instance.Spawn(pointsPrefab, basket.transform.position + new Vector3(0, 0.5f, 0), transform);
        Text pointsText = pointsGameObject.GetComponentInChildren<Text>();

        Animator pointsAnim = pointsGameObject.GetComponent<Animator>();

        // Zero counts as a gain: 10 shows +10, while -5 already carries its minus sign and plays
        // the penalty animation.
        if (points >= 0)
        {
            pointsAnim.Play("PointsShow");
            pointsText.text = "+" + points.ToString();
        }
        else
        {
            pointsAnim.Play("PenaltyPointsShow");
            pointsText.text = points.ToString();
        }
    }
}
