using UnityEngine;

/// <summary>
/// The menu shared by the town and the dungeon: its dialog, the loading indicator and the arrow
/// buttons.
/// </summary>
public class GameMenu : MonoBehaviour {

  public Dialog dialog;
  public Indicator indicator;
  public GameObject ArrowKey;

  public void ShowIndicator() {
    indicator.ShowIndicator();
  }

  public void HideIndicator() {
    indicator.HideIndicator();
  }
}
