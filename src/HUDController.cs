/*
 * Shows the live score and combo ratio. The score text swells on each FruitCatch event and eases
 * back to normal size.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDController : MonoBehaviour
{
    public Text scoreText;
    public ComboMeter comboMeter;

    float fontScale = 1f;

    void Start()
    {
        // FruitCatch is raised for both banana and coconut catches, so both enlarge the text.
        GameController.Instance.FruitCatch += OnBananaCatch;
    }

    void Update()
    {
        scoreText.text = GameController.Instance.Score.ToString();
        scoreText.transform.localScale = Vector3.one * fontScale;
        // Each catch adds 0.2 to the scale, which shrinks back by 1 per second within the range 1
        // to 1.5.
        fontScale = Mathf.Clamp(fontScale - 1f * Time.deltaTime, 1f, 1.5f);

        // Combo 5 with requiredBonusCombo 10 gives 0.5; during bonus mode the combo keeps rising,
        // so the ratio can go past 1.
        comboMeter.value = (float)GameController.Instance.Combo / GameController.Instance.requiredBonusCombo;
    }
    
    private void OnBananaCatch(GameObject basket, int points)
    {
        fontScale += 0.2f;
    }
}
