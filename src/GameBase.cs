/*
 * Base for game screens: Awake adds the Toast and TopPanel prefabs under "UI Root" and shows the
 * top panel's back button. Both that button and the Android back key commit the player and return
 * to the menu scene.
 */
using UnityEngine;

public abstract class GameBase : ContainerBase
{
  public GameObject toastPrefab;
  public GameObject topPanelPrefab;

  public float TOP_PANEL_Y_POS;

  public abstract void Setup(int i);

  private void Awake()
  {
    Game.CreatePrefab(toastPrefab, GameObject.Find("UI Root"), "Toast");

    GameObject topPanel = Game.CreatePrefab(topPanelPrefab, GameObject.Find("UI Root"), "TopPanel");
    topPanel.transform.localPosition = new Vector3(0, TOP_PANEL_Y_POS, 0);

    TopPanel.Instance.backButton.gameObject.SetActive(true);
  }

  public override void Back()
  {
	Player.Instance.CommitToCloud();
    Application.LoadLevel(Settings.MENU_SCENE);
  }

  private void BackButtonClick(object sender, System.EventArgs e)
  {
    Back();
  }

  /// <summary>
  /// Awake runs before OnEnable, so TopPanel exists when this subscribes.
  /// </summary>
  protected void OnEnable()
  {
    TopPanel.Instance.OnBackButtonClick += new System.EventHandler(BackButtonClick);
  }

  protected void OnDisable()
  {
    TopPanel.Instance.OnBackButtonClick -= new System.EventHandler(BackButtonClick);
  }
}
