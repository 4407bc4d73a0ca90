/*
 * Runs a coin slot machine whose reward rules read three columns. The outcome is chosen before the
 * reels move, and the reels are then animated until each one stops on its chosen symbol. PlayGame
 * picks the result with PrepareResult, resets the reels and sets areSlotsAnimating. Update then
 * moves each column, and each time a column scrolls one slot pitch, SwapColumn rotates its items
 * and substitutes the prepared symbol once that column's stop time has passed. When a column's
 * marked item reaches the center row, OnFinishRoll updates the reward label, and the last column
 * fires onRewarded, which grants the coins and returns to the campaign map two seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
    public class MediatorPanel_Slots : Mediator_Panel<ViewPanel_Slots>
    {
        /// <summary>
        /// Single random source shared by the filler symbols, the weighted triple draw and the
        /// no-triple draw.
        /// </summary>
        System.Random rnd = new System.Random();
        /// <summary>
        /// Indexed [row, column]. SwapColumn reorders the rows within a column, so the array order,
        /// not the GameObjects, decides which item sits in the center row.
        /// </summary>
        Item_Slot[,] slotItems = new Item_Slot[Model_Slots.slotsY, Model_Slots.slotsX];
        /// <summary>
        /// Symbol each column must stop on. PrepareResult sets it before the spin starts, and
        /// OnFinishRoll reads the reward from it.
        /// </summary>
        Model_Slots.SlotType[] preparedRollResult = new Model_Slots.SlotType[Model_Slots.slotsX];
        List<Model_Slots.SlotType> slots;
        /// <summary>
        /// Per-column scroll offset, speed and acceleration. A zero acceleration marks a stopped
        /// column, which keeps that column out of the slowdown branch in Update so its speed stays
        /// zero.
        /// </summary>
        Vector2[] rollAnimOffset = new Vector2[Model_Slots.slotsX];
        Vector2[] roleAnimAccel = new Vector2[Model_Slots.slotsX];
        Vector2[] roleAnimSpeed = new Vector2[Model_Slots.slotsX];

        /// <summary>
        /// Private hook fired once per spin, by the last column in OnFinishRoll, with the currency
        /// name and the coin amount.
        /// </summary>
        Action<string, int> onRewarded;
        /// <summary>
        /// Seconds since PlayGame started the current spin; column start and stop times are
        /// measured against it.
        /// </summary>
        float elapsed;
        bool areSlotsAnimating;

        protected override void OnPrep()
        {
            base.OnPrep ();

            Command_SwitchLayout.instance.onSwitchLayout += OnSwitchLayout;
            onRewarded += OnRewarded;
            view.onStartAnimationClip += OnStartAnimation;

            BindItems();
        }

        protected override void OnFree()
        {
            base.OnFree ();

            Command_SwitchLayout.instance.onSwitchLayout -= OnSwitchLayout;
            onRewarded -= OnRewarded;
            view.onStartAnimationClip -= OnStartAnimation;
        }

        /// <summary>
        /// Debits view.costToPlay only when a spin actually starts. A click during a running spin
        /// costs nothing, and with too few coins nothing happens at all.
        /// </summary>
        public void Play()
        {
            if(Model_Wallet.instance.CashCoins >= view.costToPlay && PlayGame())
            {
                Model_Wallet.instance.DebitCoins(view.costToPlay);
            }
        }

        /// <summary>
        /// Grants the reward through Command_PurchaseProduct, then switches to Campaign_Map after a
        /// two-second wait.
        /// </summary>
        void OnRewarded(string type, int amount)
        {
            Command_PurchaseProduct.instance.Execute(type, amount);
            StartCoroutine(OnRewardedEnd());
        }

        IEnumerator OnRewardedEnd()
        {
            yield return new WaitForSeconds(2);
            Command_SwitchLayout.instance.Show(Layout_Name.Campaign_Map);
        }

        /// <summary>
        /// The show clip (state 1) starts a spin without debiting the wallet; a spin that is
        /// already running is left alone.
        /// </summary>
        void OnStartAnimation(int state)
        {
            switch(state)
            {
                case 1:
                    PlayGame();
                    break;
            }
        }

        void OnSwitchLayout(Layout_Name layout)
        {
            switch(layout)
            {
                case Layout_Name.Common_Slots:
                    view.Show();
                    break;
                default:
                    view.Hide();
                    break;
            }
        }

        void Update()
        {
            // Keyboard shortcuts: P starts a spin for free (in the editor only), T logs a
            // probability sample.
            if(Application.isEditor && Input.GetKeyDown(KeyCode.P))
            {
                PlayGame();
            }
            if(Input.GetKeyDown(KeyCode.T))
            {
                TestGame();
            }

            if(areSlotsAnimating)
            {
                elapsed += Time.deltaTime;

                for(int x = 0; x < Model_Slots.slotsX; x++)
                {
                    // Column x starts moving once elapsed passes x * delayToStartPerColumn[x], so
                    // column 0 starts at once. For example, a delay of 0.2 starts column 2 at 0.4
                    // s.
                    if(elapsed > x * view.delayToStartPerColumn[x])
                    {
                        // After timeToStartSlowdown seconds past its start, a column decelerates,
                        // limited by minSpeedWhenSlowingDown. Before that, it accelerates, limited
                        // by maxSpeed.
                        if(elapsed - view.timeToStartSlowdown > x * view.delayToStartPerColumn[x] && roleAnimAccel[x] != Vector2.zero)
                        {
                            roleAnimSpeed[x] += view.deceleration * Time.deltaTime;
                            roleAnimSpeed[x].x = ShadowTools.GetLimitedValueIfLess(roleAnimSpeed[x].x, view.minSpeedWhenSlowingDown);
                            roleAnimSpeed[x].y = ShadowTools.GetLimitedValueIfLess(roleAnimSpeed[x].y, view.minSpeedWhenSlowingDown);
                        }
                        else
                        {
                            roleAnimSpeed[x] += roleAnimAccel[x] * Time.deltaTime;
                            roleAnimSpeed[x].x = ShadowTools.GetLimitedValueIfGreater(roleAnimSpeed[x].x, view.maxSpeed);
                            roleAnimSpeed[x].y = ShadowTools.GetLimitedValueIfGreater(roleAnimSpeed[x].y, view.maxSpeed);
                        }
                        rollAnimOffset[x] += roleAnimSpeed[x] * Time.deltaTime;
                        // Each full pitch of travel (slotBaseSize.y + margins.y) resets the offset
                        // and rotates the column by one item, so the offset never grows beyond one
                        // pitch.
                        if(Mathf.Abs(rollAnimOffset[x].y) > view.slotBaseSize.y + view.margins.y)
                        {
                            rollAnimOffset[x] = new Vector2(0, 0);
                            bool preStopping = IsSlotColumnStopping(x);
                            SwapColumn(x);
                            // When this column has just received its stopping item, every column
                            // to its right is slowed to 66%, for example a speed of 300 becomes
                            // 198. preStopping makes this happen once per column per spin.
                            if(IsSlotColumnStopping(x) && !preStopping)
                            {
                                for(int x2 = x + 1; x2 < Model_Slots.slotsX; x2++)
                                {
                                    roleAnimSpeed[x2] = roleAnimSpeed[x2] * 0.66f;
                                }
                            }
                        }
                    }
                }

                // Position and vertical squash are recomputed for every item each frame from its
                // grid cell and its column's offset.
                for(int y = 0; y < Model_Slots.slotsY; y++)
                {
                    for(int x = 0; x < Model_Slots.slotsX; x++)
                    {
                        Item_Slot slotItem = slotItems[y, x];
                        slotItem.gameObject.transform.localPosition = GetSlotPos(x, y, rollAnimOffset[x]);
                        slotItem.gameObject.transform.localScale = GetSlotScale(x, y);
                    }
                }
            }
        }
        /// <summary>
        /// The order of this list matters: GetWinnerSlotID returns an index into it, and TestGame
        /// reports its counts in the same order.
        /// </summary>
        void BindItems()
        {
            slots = new List<Model_Slots.SlotType>();
            slots.Add(new Model_Slots.SlotType(32, 5, "Button_CoinsPack_1", view.slotBaseSize));
            slots.Add(new Model_Slots.SlotType(16, 10, "Button_CoinsPack_2", view.slotBaseSize));
            slots.Add(new Model_Slots.SlotType(8, 25, "Button_CoinsPack_3", view.slotBaseSize));
            slots.Add(new Model_Slots.SlotType(4, 50, "Button_CoinsPack_4", view.slotBaseSize));
            slots.Add(new Model_Slots.SlotType(2, 75, "Button_CoinsPack_5", view.slotBaseSize));
            slots.Add(new Model_Slots.SlotType(1, 100, "Button_Awards", view.slotBaseSize));

            // Builds a slotsY by slotsX grid of prefab instances with random starting symbols.
            // Existing children of itemList are destroyed first, so a repeat call does not stack
            // items.
            if(view.itemList && view.itemPrefab)
            {
                view.itemList.DestroyAllChildren();
                for(int y = 0; y < Model_Slots.slotsY; y++)
                {
                    for(int x = 0; x < Model_Slots.slotsX; x++)
                    {
                        Item_Slot slotItem = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Slot>();
                        slotItem.model = slots[rnd.Next(0, slots.Count)];
                        slotItem.transform.localPosition = GetSlotPos(x, y, rollAnimOffset[x]);
                        slotItem.transform.localScale = GetSlotScale(x, y);
                        slotItems[y, x] = slotItem;
                    }
                }
            }
            ResetSlots();
        }
        /// <summary>
        /// Puts column x back at zero offset with the given acceleration and speed; passing zero
        /// for both stops the column.
        /// </summary>
        void ResetLineAnim(int x, Vector2 acc, Vector2 speed)
        {
            rollAnimOffset[x] = new Vector2(0, 0);
            roleAnimSpeed[x] = speed;
            roleAnimAccel[x] = acc;
        }
        /// <summary>
        /// Each item is reset, and every column restarts with view.acceleration and an initial
        /// speed of (0, 300).
        /// </summary>
        void ResetSlots()
        {
            for(int y = 0; y < Model_Slots.slotsY; y++)
            {
                for(int x = 0; x < Model_Slots.slotsX; x++)
                {
                    slotItems[y, x].Reset();
                }
            }
            for(int x = 0; x < Model_Slots.slotsX; x++)
            {
                ResetLineAnim(x, view.acceleration, new Vector2(0, 300));
            }
        }
        /// <summary>
        /// True if any item in column x reports NeedsStop, which happens once SwapColumn has marked
        /// the prepared symbol in that column.
        /// </summary>
        bool IsSlotColumnStopping(int x)
        {
            for(int y = 0; y < Model_Slots.slotsY; y++)
            {
                if(slotItems[y, x].NeedsStop())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rotates column x by one: the row-0 item moves to the last row, and every other item
        /// shifts down one index. Before rollTime + delayToStopPerColumn[x], the moved item gets a
        /// random symbol. After that time, the first rotation gives it the prepared symbol and
        /// marks it to stop, and later rotations leave its symbol unchanged.
        /// </summary>
        void SwapColumn(int x)
        {
            Item_Slot slotItemToRemove = slotItems[0, x];
            if(elapsed > view.rollTime + view.delayToStopPerColumn[x])
            {
                if(!IsSlotColumnStopping(x))
                {
                    slotItemToRemove.model = preparedRollResult[x];
                    slotItemToRemove.StopOnThisSlot();
                }
            }
            else
            {
                slotItemToRemove.model = slots[rnd.Next(slots.Count)];
            }
            for(int y = 0; y < Model_Slots.slotsY - 1; y++)
            {
                slotItems[y, x] = slotItems[y + 1, x];
            }
            slotItems[Model_Slots.slotsY - 1, x] = slotItemToRemove;

            // The column stops when the marked item reaches centerY, which takes slotsY - 1 -
            // centerY more rotations after it is marked. Stopping the last column ends the spin.
            Item_Slot slotItemCenter = slotItems[Model_Slots.centerY, x];
            if(slotItemCenter.NeedsStop())
            {
                ResetLineAnim(x, Vector2.zero, Vector2.zero);
                OnFinishRoll(x);
                if(x == Model_Slots.slotsX - 1)
                {
                    areSlotsAnimating = false;
                }
            }
        }
        /// <summary>
        /// Builds the reward text from the prepared results, not the displayed items. Column 0
        /// shows its own reward, column 1 a running total, and column 2 the final payout, which is
        /// also sent through onRewarded. Example with rewards 5, 10, 25: no match pays 40; 5, 5, 25
        /// pays 5x10+25 = 75; 25, 25, 25 pays 25x100 = 2500.
        /// </summary>
        void OnFinishRoll(int rollID)
        {
            // wonSecond is only true together with wonFirst. PrepareResult either repeats one
            // symbol in every column or draws the remaining symbols without repeats, so a pair can
            // only appear in the first two columns.
            bool wonFirst = preparedRollResult[0] == preparedRollResult[1];
            bool wonSecond = preparedRollResult[1] == preparedRollResult[2];
            int reward1 = preparedRollResult[0].reward;
            int reward2 = preparedRollResult[1].reward;
            int reward3 = preparedRollResult[2].reward;

            // Without a reward label, nothing is shown and no reward is paid, because onRewarded
            // is only called inside this block.
            if(view.labelReward)
            {
                switch(rollID)
                {
                    case 0:
                        NGUITools.PlaySound(view.soundColumnStop);
                        view.labelReward.text = string.Format("Well [Currency_Coins] {0} = {0}", reward1);
                        break;
                    case 1:
                        NGUITools.PlaySound(view.soundColumnStop);
                        if(wonFirst)
                        {
                            view.labelReward.text = string.Format("Yeah [Currency_Coins] {0}x10 = {1}", reward1, reward1 * 10);
                        }
                        else
                        {
                            view.labelReward.text = string.Format("Well [Currency_Coins] {0}+{1} = {2}", reward1, reward2, reward1 + reward2);
                        }
                        break;
                    case 2:
                        NGUITools.PlaySound(view.soundWin);
                        if(wonSecond)
                        {
                            view.labelReward.text = string.Format("Woow [Currency_Coins] {0}x100 = {1}", reward1, reward1 * 100);
                            if(onRewarded != null)
                            {
                                onRewarded("Coins", reward1 * 100);
                            }
                        }
                        else
                            if(wonFirst)
                            {
                                view.labelReward.text = string.Format("Yeah [Currency_Coins] {0}x10+{1} = {2}", reward1, reward3, reward1 * 10 + reward3);
                                if(onRewarded != null)
                                {
                                    onRewarded("Coins", reward1 * 10 + reward3);
                                }
                            }
                            else
                            {
                                view.labelReward.text = string.Format("Well [Currency_Coins] {0}+{1}+{2} = {3}", reward1, reward2, reward3, reward1 + reward2 + reward3);
                                if(onRewarded != null)
                                {
                                    onRewarded("Coins", reward1 + reward2 + reward3);
                                }
                            }
                        break;
                }
            }
        }
        /// <summary>
        /// With chance view.tripleRollChance, picks a slot index weighted by winProbability;
        /// otherwise it returns -1 for no triple. Example: weights 3 and 1 sum to 4, and a draw of
        /// 0.6 scales to 2.4, which is below the first running total of 3, so index 0 wins. If
        /// every weight is zero, nothing matches and -1 is returned.
        /// </summary>
        int GetWinnerSlotID()
        {
            if(rnd.NextDouble() <= view.tripleRollChance)
            {
                double probability = rnd.NextDouble();
                double probabilitiesSum = 0;
                foreach(Model_Slots.SlotType slot in slots)
                {
                    probabilitiesSum += slot.winProbability;
                }
                probability *= probabilitiesSum;
                probabilitiesSum = 0;
                foreach(Model_Slots.SlotType slot in slots)
                {
                    probabilitiesSum += slot.winProbability;
                    if(probability < probabilitiesSum)
                    {
                        return slots.IndexOf(slot);
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// A triple fills every column with the winning symbol. Otherwise symbols are drawn without
        /// replacement, which needs at least slotsX symbol types. With chance doubleRollChance,
        /// column 1 copies column 0 and its own draw is skipped.
        /// </summary>
        void PrepareResult()
        {
            int winnerSlotID = GetWinnerSlotID();
            if(winnerSlotID >= 0)
            {
                for(int x = 0; x < Model_Slots.slotsX; x++)
                {
                    preparedRollResult[x] = slots[winnerSlotID];
                }
            }
            else
            {
                List<Model_Slots.SlotType> listSlots = new List<Model_Slots.SlotType>(slots);
                for(int x = 0; x < Model_Slots.slotsX; x++)
                {
                    int randomID = rnd.Next(listSlots.Count);
                    preparedRollResult[x] = listSlots[randomID];
                    listSlots.RemoveAt(randomID);

                    if(x == 0 && rnd.NextDouble() <= view.doubleRollChance)
                    {
                        preparedRollResult[x + 1] = preparedRollResult[x];
                        x++;
                    }
                }
            }
        }
        /// <summary>
        /// True when every column's center-row symbol equals the symbol of the column to its right,
        /// so the whole displayed line is one symbol.
        /// </summary>
        bool CheckWon()
        {
            for(int x = 0; x < Model_Slots.slotsX - 1; x++)
            {
                if(slotItems[Model_Slots.centerY, x].model != slotItems[Model_Slots.centerY, x + 1].model)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Squashes an item vertically by its distance from its column's center cell: 1 at the
        /// center, down to 0.75 at one pitch or more. Example: a pitch of 100 and a distance of 50
        /// give 1 - 0.5 * 0.25 = 0.875. Width is never scaled.
        /// </summary>
        Vector2 GetSlotScale(int gridX, int gridY)
        {
            Vector2 slotCenterPos = GetSlotPos(gridX, Model_Slots.centerY, new Vector2(0, 0));
            Vector2 slotSlotPos = GetSlotPos(gridX, gridY, rollAnimOffset[gridX]);
            float baseDif = view.slotBaseSize.y + view.margins.y;
            float dif = Mathf.Min(baseDif, (slotSlotPos - slotCenterPos).magnitude);
            return new Vector2(1f, 1f - (dif / baseDif * 0.25f));
        }
        /// <summary>
        /// The item's symbol sprite size, scaled by the same factor as GetSlotScale.
        /// </summary>
        Vector2 GetSlotSize(int gridX, int gridY, Item_Slot slotItem)
        {
            Vector2 baseSlotSize = slotItem.model.spriteBaseSize;
            baseSlotSize.Scale(GetSlotScale(gridX, gridY));
            return baseSlotSize;
        }
        /// <summary>
        /// Cell position relative to the center cell, one pitch (slot size plus margin) per grid
        /// step, plus the offset. Example: with centerX at 1, gridX 0 lies one horizontal pitch
        /// left of slotsCenter.x.
        /// </summary>
        Vector2 GetSlotPos(int gridX, int gridY, Vector2 offset)
        {
            int x = gridX - Model_Slots.centerX;
            int y = gridY - Model_Slots.centerY;
            return offset + new Vector2(view.slotsCenter.x + x * (view.slotBaseSize.x + view.margins.x),
                                        view.slotsCenter.y + y * (view.slotBaseSize.y + view.margins.y));
        }

        /// <returns> True, if started successfully or false if game is already active. </returns> 
        bool PlayGame()
        {
            // The label reads Go! even when the call is rejected because a spin is already
            // running.
            if(view.labelReward)
            {
                view.labelReward.text = "Go!";
            }
            if(!areSlotsAnimating)
            {
                // The result is fixed before the reels move; SwapColumn only reveals it.
                PrepareResult();
                ResetSlots();
                elapsed = 0;
                areSlotsAnimating = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Samples GetWinnerSlotID 1000 times and logs the counts. The first count is the -1
        /// no-triple case, and the rest follow the order of the slots list.
        /// </summary>
        void TestGame()
        {
            int[] winners = new int[slots.Count + 1];
            for(int x = 0; x < slots.Count + 1; x++)
            {
                winners[x] = 0;
            }
            for(int x = 0; x < 1000; x++)
            {
                int winnerSlotID = GetWinnerSlotID();
                winners[winnerSlotID + 1]++;
            }

            string msg = "GetWinnerSlotID ";
            for(int x = 0; x < slots.Count + 1; x++)
            {
                msg += winners[x] + " ";
            }
            ShadowDebug.LogWarning(msg);
        }
    }
}
