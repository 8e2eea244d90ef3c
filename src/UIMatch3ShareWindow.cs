/// <summary>
/// Opening shows or hides the share and Facebook-share buttons by the game's sharingSettings flags
/// and shows the inherited title. It builds mainImage's sprite from the whole inherited texture,
/// with a centred pivot at 100 pixels per unit. Closing then switches to the LevelComplete window.
/// </summary>
public class UIMatch3ShareWindow : UIShareWindow
{
	public TMPro.TMP_Text titleText;

	public UnityEngine.GameObject sharingButton;

	public UnityEngine.GameObject sharingToFacebookButton;

	protected override void OnOpenWindow()
	{
		base.OnOpenWindow();
		GameSettings gameSettings = MonoSingleton<GameController>.Instance.GameSettings;
		this.sharingButton.SetActive(gameSettings.sharingSettings.enableShare);
		this.sharingToFacebookButton.SetActive(gameSettings.sharingSettings.enableFBShare);
		this.titleText.text = this.title;
		this.mainImage.sprite = UnityEngine.Sprite.Create(this.texture, new UnityEngine.Rect(0f, 0f, (float)this.texture.width, (float)this.texture.height), UnityEngine.Vector2.one * 0.5f, 100f);
	}

	protected override void OnCloseWindow()
	{
		base.OnCloseWindow();
		this.SwitchWindow("LevelComplete");
	}
}
