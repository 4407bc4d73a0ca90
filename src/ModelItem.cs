/*
 * Base catalogue item that reads its name from the JSON "Name" field and uses it as its ID unless
 * a subclass overrides ID.
 */
using System;
using System.Reflection;
using UnityEngine;
using RUSShadow;

namespace LorvoTix
{
	namespace Shadow
	{
        public class ModelItem<TMODELITEM> : Model where TMODELITEM : ModelItem<TMODELITEM>
        {
            public Action onRemove;
			private string _name;
			public ModelItem() { }
			public virtual string name
			{
				get
				{
					return _name;
				}
				set
				{
					_name = value;
				}
			}

			/// <summary>
			/// Hosts key items by this value, so a repeated value in one resource makes the host's
			/// Dictionary.Add throw.
			/// </summary>
			public virtual string ID
			{
				get
				{
					return name;
				}
			}

			public virtual void FromJSON(ShadowJSON jo)
			{
                jo.GetField( ref _name, "Name");
			}

			public virtual ShadowJSON ToJSON()
			{
				// The base writes an empty object with no fields.
				ShadowJSON jo = new ShadowJSON (ShadowJSON.Type.OBJECT);
                return jo;
			}

        }
    }
}
