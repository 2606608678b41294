/*
 * One leaderboard row; deviceHash lets the leaderboard find the local player's row, and Highlight
 * paints its texts yellow.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreItemUI : MonoBehaviour
{
    public Text position;
    public Text nick;
    public Text score;
    public Image countryImage;
    public string deviceHash;

    public void Highlight()
    {
        Color highlightColor = Color.yellow;
        position.color = highlightColor;
        nick.color = highlightColor;
        score.color = highlightColor;
    }
}
