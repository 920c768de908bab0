/*
 * Handles the back key each frame. With no popup open, it disables every script under its object
 * except itself and asks whether to quit. While a popup is open, it re-enables those scripts every
 * frame; back or cancel closes the popup, and OK on the quit popup exits.
 */
using UnityEngine;

namespace ixraLor
{
	public class Terminator : MonoBehaviour
	{
		public Terminator()
		{

		}

		public static bool _IsUpdate = true;

		private void Update()
		{
			if (false == _IsUpdate)
			{
				return;
			}

			// Check popups.

			if (Popup.CheckActive())
			{
				if (Controller.GetKeyDown(KeyCode.Escape))
				{
					Script.EnableScripts(gameObject, true);
					Popup.ClosePopup();
				}
				else
				{
					Controller.GetTouchDownUp(0);

					Script.EnableScripts(gameObject, true);

					switch (Popup.GetControl())
					{
						case POPUP_STATE.Ok:
							if (Popup.Event == MiscVariable._QuitEventIndex)
							{
								Application.Quit();
							}
							break;
						case POPUP_STATE.Cancle:
							Popup.ClosePopup();
							break;
					}
				}
			}
			else if (Controller.GetKeyDown(KeyCode.Escape))
			{
				Script.EnableScripts(gameObject, false);
				// The line above also disabled this component, and Update must keep running to
				// handle the popup.
				enabled = true;
				Popup.SetOkCanclePopup(MiscConstant.POPUP_HEIGHT,
					Locale.GetString(MiscVariable._QuitEventIndex),
					MiscVariable._QuitEventIndex);
			}
		}
	}
}
