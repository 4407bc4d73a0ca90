/*
 * Holds a scenario as a ScriptableObject asset with a list of events, each carrying a run type,
 * trigger conditions, actions, a name and an editor rectangle. Conditions pair a kind with a free
 * string in data. Event anchor points are derived from the rectangle.
 */
namespace LorvoTix.Shadow
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Model_LevelItem_Scenario : ScriptableObject
    {
        public List<Model_LevelItem_ScenarioEvent> events = new List<Model_LevelItem_ScenarioEvent>();

        public void Clear()
        {
            this.events.Clear();
        }
    }

    [System.Serializable]
    public class Model_LevelItem_ScenarioCondition
    {
        public Type type;
        public string data;

        public enum Type
        {
            Task_Added,
            Task_Completed,
            Task_Closed,
            Location_Loaded,
            Dialogue_Started,
            Dialogue_Ended
        }
    }

    [System.Serializable]
    public class Model_LevelItem_ScenarioEvent : ISerializationCallbackReceiver
    {
        public Type type;
        /// <summary>
        /// Unity skips this field and the one below when serializing, so event-to-event links are
        /// not stored in the asset data.
        /// </summary>
        [System.NonSerialized]
        public List<Model_LevelItem_ScenarioEvent> enables = new List<Model_LevelItem_ScenarioEvent>();
        [System.NonSerialized]
        public List<Model_LevelItem_ScenarioEvent> disables = new List<Model_LevelItem_ScenarioEvent>();
        public List<Model_LevelItem_ScenarioCondition> conditions = new List<Model_LevelItem_ScenarioCondition>();
        public List<Model_LevelItem_ScenarioAction> actions = new List<Model_LevelItem_ScenarioAction>();
        public int ID = -1;
        public string name = "New Event";
        public string desc = "Example Description";
        public static Rect Size = new Rect(0f, 0f, 200f, 50f);
        public Rect rect = new Rect(0f, 0f, 200f, 50f);

        public Vector2 Enable
        {
            get
            {
                Vector2 center = this.rect.center;
                // A point 50 right of the rectangle's centre and 8 past its top edge: the default
                // rect (0,0,200,50) has centre (100,25), giving (150, 25-25-8) = (150,-8).
                return new Vector2(center.x + 50f, (this.rect.center.y - (this.rect.size.y * 0.5f)) - 8f);
            }
        }

        public Vector2 Disable
        {
            get
            {
                Vector2 center = this.rect.center;
                // Mirrors Enable to 50 left of centre, so the default rect gives (50,-8).
                return new Vector2(center.x - 50f, (this.rect.center.y - (this.rect.size.y * 0.5f)) - 8f);
            }
        }

        public Vector2 Exit
        {
            get
            {
                Vector2 center = this.rect.center;
                // Centred horizontally, 8 past the bottom edge: the default rect gives (100,
                // 25+25+8) = (100,58).
                return new Vector2(center.x, (this.rect.center.y + (this.rect.size.y * 0.5f)) + 8f);
            }
        }

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
        }

        public enum Type
        {
            Once,
            Loop
        }
    }
}
