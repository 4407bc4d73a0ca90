/*
 * Loads a per-type catalogue of items from a JSON text resource and serves it through a lazily
 * created singleton. The first read of instance runs the constructor, which loads "Hosts/" plus
 * the host class name and lets Parse build one item per matching top-level field, keyed by the
 * item's ID. GetItem and the two collection properties read that dictionary, and Write serialises
 * it back into the same shape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RUSShadow;

namespace LorvoTix
{
    namespace Shadow
    {
        /// <summary>
        /// The self-referencing constraint lets the static members return the derived host type,
        /// and new() requires every derived host to offer a public parameterless constructor.
        /// </summary>
        public class ModelHost<TMODELHOST, TMODELITEM> : Model where TMODELHOST : ModelHost<TMODELHOST, TMODELITEM>, new() where TMODELITEM : ModelItem<TMODELITEM>, new()
        {
            /// <summary>
            /// Static fields are separate for each closed generic type, so each host class keeps
            /// its own instance.
            /// </summary>
            private static TMODELHOST _instance = null;

            protected Dictionary<string, TMODELITEM> _dictionary = new Dictionary<string, TMODELITEM>();

            #region Instantiate / Constructors -/
            protected ModelHost()
            {
                this.hostType = typeof(TMODELHOST).Name;
                this.itemType = typeof(TMODELITEM).Name;

                _dictionary = new Dictionary<string, TMODELITEM>();

                // For ModelHost_Awards this loads Hosts/ModelHost_Awards; a missing asset leaves
                // the dictionary empty.
                TextAsset data = Resources.Load<TextAsset>("Hosts/" + this.hostType);
                if (data != null)
                {
                    ShadowJSON jo = new ShadowJSON(data.text);
                    this.Parse(jo);
                    Resources.UnloadAsset(data);
                }

                ShadowDebug.Log(this.hostType + "::Instantiate " + this.itemType + "::added = " + _dictionary.Count + ";");
            }

            public static TMODELHOST Instantiate()
            {
                return instance;
            }
            #endregion

            #region Properties -/
            public static TMODELHOST instance
            {
                get
                {
                    if (_instance == null)
                    {
                        _instance = new TMODELHOST();
                    }

                    return _instance;
                }
            }

            public string hostType { get; private set; }

            public string itemType { get; private set; }
            #endregion

            #region Methods -/
            protected virtual void Parse(ShadowJSON jo)
            {
                if (jo.type == ShadowJSON.Type.OBJECT)
                {
                    for (int i = 0; i < jo.list.Count; ++i)
                    {
                        // Only fields named after the item class are read, for example key
                        // "ModelItem_Product" for products; other keys are skipped, a non-object
                        // root adds nothing, and a repeated ID makes Dictionary.Add throw.
                        if (jo.keys[i] == this.itemType)
                        {
                            TMODELITEM item = new TMODELITEM();
                            item.FromJSON(jo.list[i]);
                            _dictionary.Add(item.ID, item);
                        }
                    }
                }
                else
                {
                    // do nothing
                }
            }

            protected virtual string Write()
            {
                ShadowJSON jo = new ShadowJSON(ShadowJSON.Type.OBJECT);

                // write
                foreach (TMODELITEM item in valueCollection)
                {
                    // Every item goes under the same key, matching the repeated keys that Parse
                    // reads.
                    jo.AddField(this.itemType, item.ToJSON());
                }
                jo.Bake();

                return jo.Print(true);
            }

            public Dictionary<string, TMODELITEM>.ValueCollection valueCollection
            {
                get
                {
                    return _dictionary.Values;
                }
            }

            public Dictionary<string, TMODELITEM>.KeyCollection keyCollection
            {
                get
                {
                    return _dictionary.Keys;
                }
            }

            public TMODELITEM GetItem(string ID)
            {
                // Unknown IDs give null rather than an exception.
                if (_dictionary.ContainsKey(ID))
                {
                    return _dictionary[ID];
                }

                return null;
            }
            #endregion
        }
    }
}
