/*
 * Ends a round by recording the round's money from GameOverData in PlayerPrefs, both as a high
 * score and as a running total, and by filling placeholder tokens in the screen's labels. Start
 * also shows a random hat sprite and, if the collection is empty, adds three random picks from
 * hatController.allHats. Update then feeds frame time into UpdateHat, which steps the shown
 * collection hat each time hatTime seconds pass.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class GameOverMenu : MonoBehaviour {

  public HatController hatController;
  public TextMeshProUGUI moneyCollected;
  public TextMeshProUGUI moneyTotal;
  public TextMeshProUGUI bonusBuy;
  public TextMeshProUGUI achievementLabel;
  public TextMeshProUGUI hatNameLabel;
  public Image collectionImage;
  public Image randomHatImage;

  float hatTimeLeft;
  float hatTime = 1f;
  int hatIndex = -1;

  public void Start() {
    // get highscore and update if needed
    int highScore = PlayerPrefs.GetInt ("HighScore", 0);
    // Only a strictly higher round score replaces the stored one, so the label shows the larger of
    // the two.
    if (highScore < GameOverData.money) {
      PlayerPrefs.SetInt ("HighScore", GameOverData.money);
      highScore = GameOverData.money;
    }

    // total money
    int totalMoney = PlayerPrefs.GetInt("Total Money", 0) + GameOverData.money;  
    // The total carries over between sessions; for example, a stored 5000 plus 1200 from this
    // round saves 6200.
    PlayerPrefs.SetInt ("Total Money", totalMoney);            

    // fill in the money labels
    moneyCollected.text = moneyCollected.text
      .Replace("[money]", "" + GameOverData.money)
      .Replace("[highscore]", "" + highScore);

    moneyTotal.text = moneyTotal.text
      .Replace("[money]", "" + totalMoney);

    // Tokens are replaced in the label's own text, so each label is filled once. A later call
    // would find no token left.
    bonusBuy.text = bonusBuy.text
      .Replace("[money]", "" + RandomUtility.GetInt(3, 8) * 1000);

    // update achievements text
    achievementLabel.text = achievementLabel.text
      .Replace("[unlocked]", "" + GameOverData.achievementsUnlocked)
      .Replace("[total]", "" + GameOverData.totalAchievements);

    // set the sprite
    PidgeonConfig randomConfig = RandomUtility.Pick(hatController.allHats);
    randomHatImage.sprite = randomConfig.sprite;

    // enter the collection if empty
    if(GameOverData.collection.Count == 0) {
      // Makes the collection non-empty, so the modulo in UpdateHat never divides by zero.
      GameOverData.collection.Add(RandomUtility.Pick(hatController.allHats));
      GameOverData.collection.Add(RandomUtility.Pick(hatController.allHats));
      GameOverData.collection.Add(RandomUtility.Pick(hatController.allHats));
    }

    UpdateHat(0f);
  }

  public void Update() {
    UpdateHat(Time.deltaTime);
  }

  /// <summary>
  /// hatTimeLeft starts at 0 and hatIndex at -1, so the call from Start shows entry 0 at once. With
  /// three entries, the index then runs 0, 1, 2, 0, one step per second.
  /// </summary>
  void UpdateHat(float dt) {
    hatTimeLeft -= dt;
    if(hatTimeLeft <= 0) {
      hatTimeLeft += hatTime;
      hatIndex = (hatIndex + 1) % GameOverData.collection.Count;
      PidgeonConfig config = GameOverData.collection[hatIndex];
      Debug.Log("Update to " + config.name);
      hatNameLabel.text = config.name + " Hat"; 
      collectionImage.sprite = config.sprite;
    }
  }

  public void Buy() {
    Application.OpenURL ("https://donate.example/supporter");
  }

  public void Retry() {
    SceneManager.LoadScene ("game");
  }  

}
