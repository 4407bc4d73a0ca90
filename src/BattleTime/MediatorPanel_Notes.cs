/*
 * Shows a scrolling list of notes. OnPrep builds one Item_Note row per model in the notes host's
 * value collection, hooks the close button and lock widget, and listens for layout switches to
 * show or hide the view. Nothing here rebuilds the rows later, so they reflect the collection as
 * it was at prep time. OnFree frees every row, inactive ones included, before unhooking the same
 * handlers.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime {
    public class MediatorPanel_Notes : Mediator_Panel<ViewPanel_Notes> {

        public MediatorPanel_Notes() {
        }

        protected override void OnPrep() {
            base.OnPrep();

            OnBindItems();

            SetDelegate(view.buttonClose, "OnClickButtonClose");

            Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

            view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;
            if (view.widgetLock) {
                UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
            }
        }

        protected override void OnFree() {
            base.OnFree();

            OnFreeItems();

            DelDelegate(view.buttonClose);

            Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

            if (view.widgetLock) {
                UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
            }
        }


        private void OnBindItems() {
            var models = ModelHost<ModelHost_Notes, ModelItem_Note>.instance.valueCollection;
            if (view.itemList && view.itemPrefab) {

                // Existing rows are destroyed first, so a second bind doesn't duplicate them.
                ShadowTools.DestroyAllChildren(view.itemList);

                foreach (var model in models) {
                    var item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Note>();
                    item.Bind(model);
                }

                // The grid is asked to reposition once all rows exist.
                view.itemList.GetComponent<UIGrid>().repositionNow = true;
            }
        }

        private void OnFreeItems() {
            if (view.itemList) {
                var items = view.itemList.GetComponentsInChildren<Item_Note>(true);
                foreach (var item in items) {
                    item.Free();
                }
            }
        }


        private void OnClickButtonClose() {
            Command<Command_SwitchLayout>.instance.ShowMain();
        }

        /// <summary>
        /// Clicking the lock widget leaves the panel the same way as the close button.
        /// </summary>
        private void OnClickLock(GameObject go) {
            Command<Command_SwitchLayout>.instance.ShowMain();
        }

        private void OnSwitchLayout(Layout_Name layout) {
            if (layout == Layout_Name.Common_Notes) {
                view.Show();
            } else {
                view.Hide();
            }
        }

        private void Update() {
        }
    }
}
