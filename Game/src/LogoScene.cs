/*
 * Builds the startup screen in code: config and the UI manager are prepared first, then a
 * backdrop, the logo and a loading label hang from one centre pin, each with its own one-shot
 * animation. Only the logo's animation has a completion delegate, so its end triggers the scene
 * load.
 */
using UnityEngine;
using ixraLor;

public class LogoScene:MonoBehaviour{

	void Start(){
		Loader.LoadConfig();
		UIManager.Initialise();
		
		UIPin _centrePin = UIManager.CreateEntity<UIPin>(null,"centre_pin");

		UIImage _back = UIManager.CreateEntity<UIImage>(_centrePin, "back");
		_back._Position = new Vector3(0,0,10);
		_back._Size = new Vector3(UIVariable._DefaultScreenWidth,UIVariable._DefaultScreenHeight);
		_back._Texture = "white";
		_back._Colour = Color.black;
		_back._IsScreenBaseSize = true;

		UIAnimation _back_ani = UIManager.CreateUIAnimation(_back,"back_ani");
		_back_ani.Colour.AddFrame(0);
		_back_ani.Colour.AddFrame(1,1,1,1);
		_back_ani.Play(UI_PLAYBACK_TYPE.Play,0);

		UIImage _logo_image =  UIManager.CreateEntity<UIImage>(_centrePin, "logo_image");
		_logo_image._Size = new Vector3(256,392);
		_logo_image._Texture = "logo";
		_logo_image._IsUseAlpha = true;

		UIAnimation _colour_ani = UIManager.CreateUIAnimation(_logo_image,"colour_ani");
		_colour_ani.Colour.AddFrame(0);
		_colour_ani.Colour.AddFrame(1,0.5f,0.5f,0.5f);
		_colour_ani.Colour.AddFrame(3,0.5f,0.5f,0.5f);
		_colour_ani.Colour.AddFrame(4,1,1,1);
		
		// Without this delegate the splash never leaves; LoadScene runs when the logo animation
		// finishes its last key at 4.
		_colour_ani._WhenDoneType = UI_WHENDONE_TYPE.CallDelegate;
		_colour_ani._UIDelegate = new UIDelegate(LoadScene);
		_colour_ani.Play(UI_PLAYBACK_TYPE.Play,0);

		UIImage _loading_image =  UIManager.CreateEntity<UIImage>(_centrePin, "loading_image");
		_loading_image._Size = new Vector3(158,30);
		_loading_image._Position.z=-0.1f;
		_loading_image._Texture = "loading";
		_loading_image._Colour.a = 0;
		_loading_image._IsUseAlpha = true;

		UIAnimation _load_ani = UIManager.CreateUIAnimation(_loading_image, "colour_ani");
		_load_ani.Alpha.AddFrame(0);
		// Alpha stays at zero until key 3 and reaches full at 4, matching the logo's final
		// segment.
		_load_ani.Alpha.AddFrame(3,0,0,0);
		_load_ani.Alpha.AddFrame(4,1,0,0);
		_load_ani.Play(UI_PLAYBACK_TYPE.Play, 0);
	}

	void LoadScene(){
		Application.LoadLevel("game");
	}
}
