using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Slides two labels horizontally using queued value interpolators. StartRound builds both
/// interpolators with the same four-stage path. UpdateEntity advances each one by frame time and
/// writes its value into that label's anchored x position.
/// </summary>
public class PidgeonUI : UpdatableEntity {

  public List<string> announcementTitles;
  public RectTransform titleLabel;
  public RectTransform instructionLabel;

  [InjectService]
  Game game;

  bool roundStarted = false;
  ValueInterpolator titleInterpolator;
  ValueInterpolator instructionInterpolator;

  public override void UpdateEntity(float dt) {
    // Both interpolators stay null until StartRound runs. A finished one is no longer applied, so
    // its label stays where it was last placed.
    if(titleInterpolator != null && !titleInterpolator.isFinished()) {
      float x = titleInterpolator.update(dt);
      titleLabel.anchoredPosition = titleLabel.anchoredPosition.ChangeX(x);
    }
    if(instructionInterpolator != null && !instructionInterpolator.isFinished()) {
      float x = instructionInterpolator.update(dt);
      instructionLabel.anchoredPosition = instructionLabel.anchoredPosition.ChangeX(x);
    }
  }

  void StartRound() {
    // Off-screen points lie at plus or minus 1.5 widths, which is 2880, and 0 is the centred
    // resting point.
    float width = 1920;
    titleInterpolator = new ValueInterpolator(width * 1.5f, true, false);
    titleInterpolator.addTarget(width * 1.5f, 1f, iTween.EaseType.easeOutQuad);
    titleInterpolator.addTarget(0, 0.5f, iTween.EaseType.easeOutQuad);
    titleInterpolator.addTarget(0, 1.5f);
    titleInterpolator.addTarget(-width * 1.5f, 0.5f, iTween.EaseType.easeInQuad);      

    instructionInterpolator = new ValueInterpolator(width * 1.5f, true, false);
    // This matches the title's path except that the first stage uses 4 where the title uses 1.
    instructionInterpolator.addTarget(width * 1.5f, 4f, iTween.EaseType.easeOutQuad);
    instructionInterpolator.addTarget(0, 0.5f, iTween.EaseType.easeOutQuad);
    instructionInterpolator.addTarget(0, 1.5f);
    instructionInterpolator.addTarget(-width * 1.5f, 0.5f, iTween.EaseType.easeInQuad);
  }

}
