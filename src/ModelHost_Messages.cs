/*
 * Messages host that, besides any items loaded from its resource, keeps a bounded in-memory queue
 * of pending messages, separate from the item dictionary.
 */
using System.Collections.Generic;

using UnityEngine;

using RUSShadow;
using LorvoTix.Shadow;

namespace LorvoTix
{
    namespace Shadow
    {
        // Messages host
        public class ModelHost_Messages : ModelHost<ModelHost_Messages, ModelItem_Message>
        {
			/// <summary>
			/// Read on every enqueue; the while loop trims to a lowered limit in one call, and a
			/// limit of 0 leaves the queue empty.
			/// </summary>
			public static int MaxQueue = 5;
			private Queue<ModelItem_Message> _queue = new Queue<ModelItem_Message>();
			public ModelHost_Messages() : base() { }
			public Queue<ModelItem_Message> queue
			{
				get
				{
					return _queue;
				}
			}
			public void EnqueueMessage(ModelItem_Message message)
			{
                _queue.Enqueue(message);
                // Keeps only the MaxQueue newest messages. The oldest are dropped first.
                while (_queue.Count > MaxQueue)
                {
                    _queue.Dequeue ();
                }
			}

			/// <summary>
			/// Returns null instead of throwing when the queue is empty.
			/// </summary>
			public ModelItem_Message DequeueMessage()
			{
				if (_queue.Count > 0)
				{
					return _queue.Dequeue ();
				}
				return null;
			}
        }
    }
}
