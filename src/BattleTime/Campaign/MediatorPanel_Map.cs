/*
 * Builds the campaign map as a row of mission buttons and scrolls it so the current mission's
 * button starts in view. PrepMissions rechecks mission availability, binds one ItemButton_Mission
 * per mission and remembers the button whose number equals the current mission. OnInit then shifts
 * the scroll view by that button's position. Clicking a mission sets it as current and loads the
 * gameplay scene, while turning a toggle on only changes the current mission.
 */
using LorvoTix.Shadow;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;

namespace LorvoTix.BattleTime.Campaign
{
	public class MediatorPanel_Map : Mediator_Panel<ViewPanel_Map>
	{
		protected UICenterOnChild _centerOnChild;
		protected Transform _centerItem;

		public MediatorPanel_Map()
		{
		}
		protected override void OnPrep()
		{
			base.OnPrep();
			_centerOnChild = view.itemList.GetComponent<UICenterOnChild>();

			PrepMissions();

			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;
			ModelHost_Missions.instance.sidCurrentMissionNum.onChange += OnChangeCurrentMissionNum;

			view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;
			if (_centerOnChild)
			{
				_centerOnChild.onCenter += OnCenter;
			}

		}
		protected override void OnInit()
		{
			base.OnInit();
			if (view.scrollView && _centerItem)
			{
				// Moves the scroll view by the negative of the item's local x. For example, an
				// item at x = 600 shifts the content by -600. If PrepMissions found no item
				// matching the current mission, _centerItem is null and no shift happens.
				view.scrollView.MoveRelative(new Vector3(-_centerItem.localPosition.x, 0, 0));
			}
		}
		protected override void OnFree()
		{
			base.OnFree();
			FreeMissions();
			if (_centerOnChild)
			{
				_centerOnChild.onCenter -= OnCenter;
			}

			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;
			ModelHost_Missions.instance.sidCurrentMissionNum.onChange -= OnChangeCurrentMissionNum;
		}

		private void PrepMissions()
		{
			List<ModelItem_Mission> missions = ModelHost_Missions.instance.list;
			if (view.itemList && view.itemPrefab)
			{
				ShadowTools.DestroyAllChildren(view.itemList);
				// The availability recheck runs before any item is bound, so each button binds to
				// its model after the recheck.
				ModelHost_Missions.instance.RecheckAvailability();
				foreach (ModelItem_Mission model in missions)
				{
					ItemButton_Mission item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<ItemButton_Mission>();
					item.Bind(model);
					item.onClickButton += OnClickButtonMission;
					item.onChangeToggle += OnClickToggleMission;
					// If more than one mission has the current number, the last matching item
					// becomes the center item.
					if (ModelHost_Missions.instance.currMissionNum == model.num)
					{
						_centerItem = item.transform;
					}
				}
			}
		}
		private void FreeMissions()
		{
			if (view.itemList)
			{
				ItemButton_Mission[] items = view.itemList.GetComponentsInChildren<ItemButton_Mission>(true);
				foreach (ItemButton_Mission item in items)
				{
					item.onClickButton -= OnClickButtonMission;
					item.onChangeToggle -= OnClickToggleMission;
					item.Free();
				}
			}
		}

		private void OnChangeCurrentMissionNum(int value)
		{
		}
		private void OnCenter(GameObject centeredObject)
		{
			if (centeredObject)
			{
			}
		}

		private void OnClickButtonMission(ModelItem_Mission info)
		{
			// The current mission number is set before the scene loads, so the new scene can read
			// it.
			ModelHost_Missions.instance.currMissionNum = info.num;
			SceneManager.LoadScene("Gameplay");
		}
		private void OnButtonDialogLevelPack1(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Accept:
					{
						Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Products);
						break;
					}
				case ModelHost_Dialogs.Buttons.Reject:
					{
						break;
					}
			}
		}
		private void OnClickToggleMission(ModelItem_Mission info, bool status)
		{
			if (status)
			{
				ModelHost_Missions.instance.currMissionNum = info.num;
			}
		}
		private void OnSwitchLayout(Layout_Name layout)
		{
			switch (layout)
			{
				case Layout_Name.Campaign_Map:
					{
						view.Show();
						break;
					}
				default:
					{
						// Any layout other than Campaign_Map blurs the map instead of hiding it.
						view.Blur();
						break;
					}
			}
		}
	}
}
