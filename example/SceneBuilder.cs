using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds the game's scenes the way the engine loads them from the scene files, which are not
	/// part of the sources: the scene's context view first, then each panel view its context binds,
	/// on its own object with an Animator holding the panel's clips. The references a scene file
	/// would hold (labels, buttons, sprites, child objects) are blank objects; a prefab carries the
	/// item component its mediator looks up. Tests reuse it.
	/// </summary>
	public static class SceneBuilder
	{
		const string Common = "LorvoTix.BattleTime.";

		/// <summary>Each scene: its context view, then its panel views.</summary>
		static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
		{
			["Loadscreen"] = new[]
			{
				Common + "Loadscreen.ContextView_Loadscreen",
				Common + "ViewPanel_DialogBox", Common + "ViewPanel_MessageBox",
				Common + "Loadscreen.ViewPanel_Splash",
			},
			["Campaign"] = new[]
			{
				Common + "Campaign.ContextView_Campaign",
				Common + "ViewPanel_DialogBox", Common + "ViewPanel_MessageBox",
				Common + "Campaign.ViewPanel_Navigator", Common + "Campaign.ViewPanel_Map", Common + "Campaign.ViewPanel_Authors",
				Common + "Campaign.ViewPanel_Awards", Common + "Campaign.ViewPanel_Heroes", Common + "ViewPanel_Notes",
				Common + "ViewPanel_Options", Common + "Campaign.ViewPanel_Products", Common + "ViewPanel_Profile",
				Common + "ViewPanel_Slots", Common + "ViewPanel_Messages", Common + "ViewPanel_Challenges",
				Common + "ViewPanel_FriendsGS", Common + "ViewPanel_LeaderboardMissionScore", Common + "ViewPanel_LeaderboardCampaignScore",
			},
			["Gameplay"] = new[]
			{
				Common + "Gameplay.ContextView_Gameplay",
				Common + "ViewPanel_DialogBox", Common + "ViewPanel_MessageBox",
				Common + "Gameplay.ViewPanel_LevelField", Common + "Gameplay.ViewPanel_LevelStart", Common + "Gameplay.ViewPanel_LevelEnd",
				Common + "Gameplay.ViewPanel_LevelPause", Common + "Gameplay.ViewPanel_LevelTutorial", Common + "Gameplay.ViewPanel_Navigator",
				Common + "ViewPanel_Notes",
			},
			["Multiplayer"] = new[]
			{
				Common + "Multiplayer.ContextView_Multiplayer",
				Common + "ViewPanel_DialogBox", Common + "ViewPanel_MessageBox",
				Common + "Multiplayer.ViewPanel_MultiplayerControls", Common + "Multiplayer.ViewPanel_SelectBattle",
				Common + "ViewPanel_Notes", Common + "ViewPanel_Options", Common + "Campaign.ViewPanel_Products",
			},
		};

		/// <summary>The item component each prefab field's copies carry, by view and field.</summary>
		static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
		{
			["ViewPanel_Navigator.itemLeaderMissionRankPrefab"] = Common + "Item_Leader",
			["ViewPanel_Navigator.itemLeaderCampaignRankPrefab"] = Common + "Item_Leader",
			["ViewPanel_Map.itemPrefab"] = Common + "Campaign.ItemButton_Mission",
			["ViewPanel_Awards.itemPrefab"] = Common + "Campaign.Item_Award",
			["ViewPanel_Heroes.itemPrefab"] = Common + "Campaign.Item_Hero",
			["ViewPanel_Products.itemPrefab"] = Common + "Campaign.Item_Product",
			["ViewPanel_Notes.itemPrefab"] = Common + "Item_Note",
			["ViewPanel_Slots.itemPrefab"] = Common + "Item_Slot",
			["ViewPanel_Messages.itemPrefab"] = Common + "Item_Message",
			["ViewPanel_Challenges.itemPrefab"] = Common + "Item_Challenge",
			["ViewPanel_FriendsGS.itemPrefab"] = Common + "Item_GameSparksFriend",
			["ViewPanel_FriendsFB.itemPrefab"] = Common + "Item_FacebookFriend",
			["ViewPanel_LeaderboardMissionScore.itemPrefab"] = Common + "Item_LeaderDetail",
			["ViewPanel_LeaderboardCampaignScore.itemPrefab"] = Common + "Item_LeaderDetail",
			["ViewPanel_LevelField.itemBuildingPrefab"] = Common + "Gameplay.Item_Building",
		};

		/// <summary>The toggles that are one radio group in their prefab: the briefing's difficulties, the map's missions.</summary>
		static readonly Dictionary<string, int> ToggleGroups = new Dictionary<string, int> { ["ViewPanel_LevelStart"] = 1, ["ViewPanel_Map.itemPrefab"] = 2 };

		/// <summary>The panels whose list scrolls round and centres on a row.</summary>
		static readonly HashSet<string> Carousels = new HashSet<string> { "ViewPanel_Map", "ViewPanel_Heroes", "ViewPanel_Awards" };

		/// <summary>Length of a panel's show and hide clips, in seconds.</summary>
		const float ClipLength = 0.2f;

		static Type GameType(string fullName)
		{
			return typeof(LorvoTix.Shadow.Model).Assembly.GetType(fullName, false);
		}

		/// <summary>Registers every scene with the engine, as a build's scene list does.</summary>
		public static void RegisterAll()
		{
			foreach (string name in Scenes.Keys)
			{
				string scene = name;
				if (GameType(Scenes[scene][0]) != null)
				{
					Engine.RegisterScene(scene, () => Build(scene));
				}
			}
		}

		static void Build(string scene)
		{
			GameObject cameraObject = new GameObject("Main Camera");
			cameraObject.AddComponent<Camera>().tag = "MainCamera";

			string[] types = Scenes[scene];
			Type context = GameType(types[0]);
			if (context == null) throw new InvalidOperationException("The game has no " + types[0]);
			new GameObject(context.Name).AddComponent(context);

			foreach (string viewName in types.Skip(1))
			{
				Type viewType = GameType(viewName);
				if (viewType == null) throw new InvalidOperationException("The game has no " + viewName);
				AddView(viewType);
			}
		}

		/// <summary>A panel view on its own object, with its Animator and blank references.</summary>
		static Component AddView(Type viewType)
		{
			GameObject go = new GameObject(viewType.Name);
			Animator animator = go.AddComponent<Animator>();
			Component view = go.AddComponent(viewType);
			AddPanelClips(animator, viewType);
			Fill(view, viewType.Name, 0);
			if (viewType.GetField("audioSourceMusic") != null)
			{
				// A panel that plays the music plays it from its own object.
				go.AddComponent<AudioSource>();
			}
			if (viewType.Name == "ViewPanel_Navigator")
			{
				// A scene's navigator is on screen whatever the layout; its mediator shows and
				// hides single buttons.
				viewType.GetField("activeAnytime").SetValue(view, true);
			}
			if (viewType.FullName == Common + "Campaign.ViewPanel_Navigator")
			{
				// The banner sits in a table of buttons that is laid out again when it comes or goes.
				Component banner = (Component)viewType.GetField("buttonBanner").GetValue(view);
				GameObject table = Child(view, "tableButtons");
				table.AddComponent<UITable>();
				banner.transform.SetParent(table.transform);
			}
			if (viewType.Name == "ViewPanel_Slots")
			{
				// The spin button, which sends Play to the panel's object as NGUI's UIButtonMessage does.
				UIButton play = Child(view, "buttonPlay").AddComponent<UIButton>();
				play.onClick.Add(new EventDelegate(() => go.SendMessage("Play")));
			}
			if (viewType.Name == "ViewPanel_LevelField")
			{
				// The field's sound channels, which its mediator finds by name.
				GameObject sfx = Child(view, "RootSFX");
				foreach (string channel in Enum.GetNames(viewType.GetNestedType("ChannelsSet")))
				{
					Child(sfx.transform, "SFX_" + channel).AddComponent<AudioSource>();
				}
			}
			if (viewType.Name == "ViewPanel_Splash")
			{
				// The splash is shown when the scene starts; its controller goes on from the show
				// clip to the hide clip by itself.
				viewType.GetField("activeDefault").SetValue(view, true);
				animator.clips.First(c => c.name == "Show").length = 2f;
				animator.clips.First(c => c.name == "Show").next = "Hide";
			}
			// A panel's widgets sit under one root, so showing the panel leaves the widgets its
			// mediator hid as they are; the sound channels stay where the field looks them up.
			GameObject root = Child(view, "Root");
			foreach (Transform child in view.transform.Cast<Transform>().ToList())
			{
				if (child != root.transform && child.name != "RootSFX") child.SetParent(root.transform);
			}
			return view;
		}

		/// <summary>The clips of a panel's controller: the animator's State 0 hides, 1 shows, 2 blurs.</summary>
		static void AddPanelClips(Animator animator, Type viewType)
		{
			string[] names = { "Hide", "Show", "Blur" };
			for (int state = 0; state < names.Length; state++)
			{
				AnimationClip clip = new AnimationClip { name = names[state], parameter = "State", value = state, length = ClipLength };
				clip.events.Add(new AnimationEvent(0f, "OnStartAnimationClip", state));
				clip.events.Add(new AnimationEvent(ClipLength, "OnEndAnimationClip", state));
				string after = "After" + names[state] + "_PanelMain";
				if (viewType.GetMethod(after) != null)
				{
					clip.events.Add(new AnimationEvent(ClipLength, after));
				}
				animator.clips.Add(clip);
			}
		}

		/// <summary>
		/// Gives every empty reference field a blank object, as the scene file would: a child object
		/// carrying the component, a placeholder asset, an empty array or list, an empty string.
		/// </summary>
		static void Fill(Component owner, string viewName, int depth)
		{
			for (Type t = owner.GetType(); t != null && !(t.Namespace ?? string.Empty).StartsWith("UnityEngine"); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.Name == "animator")
					{
						continue;
					}
					object value = field.GetValue(owner);
					if (value is UnityEngine.Object o ? (bool)o : value != null)
					{
						continue;
					}
					object made = Make(field.FieldType, field.Name, owner, viewName, depth);
					if (made != null)
					{
						field.SetValue(owner, made);
					}
				}
			}
		}

		static object Make(Type type, string name, Component owner, string viewName, int depth)
		{
			if (type == typeof(string))
			{
				return string.Empty;
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(type);
			}
			if (type == typeof(GameObject))
			{
				if (name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase))
				{
					return MakePrefab(viewName + "." + name);
				}
				GameObject go = Child(owner, name);
				if (name.EndsWith("List"))
				{
					// A list object lays out its rows with a grid; the scrolling carousels also
					// wrap their rows and centre on one.
					go.AddComponent<UIGrid>();
					if (Carousels.Contains(viewName))
					{
						go.AddComponent<UIWrapContent>();
						go.AddComponent<UICenterOnChild>();
					}
				}
				return go;
			}
			if (type == typeof(Transform))
			{
				return Child(owner, name).transform;
			}
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && depth < 3)
			{
				GameObject child = Child(owner, name);
				Component c = child.AddComponent(type);
				Fill(c, viewName, depth + 1);
				int group;
				if (c is UIToggle toggle && ToggleGroups.TryGetValue(viewName, out group))
				{
					toggle.group = group;
				}
				FieldInfo boost = type.GetField("boost");
				if (boost != null && name.StartsWith("buttonBoost"))
				{
					// A boost button uses the boost it is named for.
					boost.SetValue(c, Enum.Parse(boost.FieldType, name.Substring("buttonBoost".Length)));
				}
				FieldInfo currency = type.GetField("currency");
				if (currency != null && name.Contains("Stars"))
				{
					// A wallet counter named for the stars counts the stars.
					currency.SetValue(c, Enum.Parse(currency.FieldType, "Stars"));
				}
				return c;
			}
			if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
				asset.name = name;
				return asset;
			}
			return null;
		}

		static GameObject Child(Component owner, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(owner.transform);
			return child;
		}

		/// <summary>A prefab with the item component its copies are looked up by, filled like a view.</summary>
		static GameObject MakePrefab(string key)
		{
			string itemName;
			Type itemType = Prefabs.TryGetValue(key, out itemName) ? GameType(itemName) : null;
			GameObject prefab = Engine.NewPrefab(itemType != null ? itemType.Name : key);
			if (itemType != null)
			{
				Fill(prefab.AddComponent(itemType), key, 1);
			}
			return prefab;
		}
	}
}
