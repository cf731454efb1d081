/*
 * Stores the requested main state in Global.Mainstate; the WorldPicker case takes no further
 * action.
 */
using Common;
using UnityEngine;

namespace Controller
{
public class MainController
{
	public void ChangeState(Common.MainState destinationState)
	{
        Global.Mainstate = destinationState;

		switch (destinationState)
		{
		case Common.MainState.WorldPicker:
			break;
		}
	}

}
}
