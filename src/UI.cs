/*
 * Refreshes the money label and health bar each update from the game's Robin. The colour runs from
 * green at full health to red at none, so health 0.25 sits 75 percent of the way to red, and the
 * border is 20 percent darker. Width is 990 times health, so 0.5 gives 495.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI : Service {
    [InjectService]
    private Game game;
    public TextMeshProUGUI mullaLabel;
    public TextMeshProUGUI healthLabel;
    public Image healthBorder;
    public Image healthContent;
    public Image healthContainer;

    public override void UpdateEntity(float dt) {
        mullaLabel.text = game.robin.GetMullas() + " Mulla";

        var hp = game.robin.GetHealth();
        var hpColor = Color.Lerp(Color.green, Color.red, 1f - hp);
        var borderColor = Color.Lerp(hpColor, Color.black, 0.2f);
        this.healthBorder.color = borderColor;
        this.healthContent.color = hpColor;
        
        float maxWidth = 990;
        float w = maxWidth * hp;
        this.healthBorder.GetComponent<RectTransform>().sizeDelta = this.healthBorder.GetComponent<RectTransform>().sizeDelta.ChangeX(w);

    }
}
