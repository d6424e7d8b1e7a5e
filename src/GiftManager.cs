/*
 * Decides which gift a player gets, what icon shows it and how it is credited. GetRandomGift
 * builds a weighted list from unlock state, boost stock and lives, then picks one entry. GiveGift
 * and GiveGifts choose between two paths. When a GiftUI exists in the scene and Time.timeScale is
 * exactly 1, GiftUI animates the gift and later calls back into AwardGiftImmediately. Otherwise
 * AwardGiftImmediately credits ItemManager or BoostManager at once. GiftReward is the value passed
 * along both paths.
 */
using System;
using System.Collections.Generic;
using Welrinor;
using UnityEngine;

public class GiftManager : WelrinorSingleton<GiftManager>
{
    /// <summary>
    /// Maps a gift type to the sprite that represents it. The five boost types reuse the boost
    /// icons, GEMS uses the gold in-app icon and LIFE uses the life item sprite.
    /// </summary>
    public Sprite GetGiftIcon(GiftType type)
    {
        switch (type)
        {
            case GiftType.ARROW:
                return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Arrow);

            case GiftType.BOMB:
                return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Bomb);

            case GiftType.COLORFUL:
                // COLORFUL corresponds to BoostType.Magic here, in AwardGiftImmediately and in
                // GiftUI's mover choice.
                return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Magic);

            case GiftType.FIREBALL:
                return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Fireball);

            case GiftType.SNAKE:
                return WelrinorSingletonSafe<SpriteLoader>.Instance.GetBoostIconSprite(BoostType.Snake);

            case GiftType.GEMS:
                return WelrinorSingletonSafe<SpriteLoader>.Instance.inAppItems.goldIcon;

            case GiftType.LIFE:
                return WelrinorSingletonSafe<SpriteLoader>.Instance.itemSprites.life;

            // JACKPOT, UNKNOWN and any other value land here: the error is logged and a fallback
            // sprite is still returned, so callers never get a sprite from an unmatched type.
            default:
                WelrinorLog.Error("GiftManager.GetGiftIcon: Unknown gift Icon : " + type);
                return WelrinorSingletonSafe<SpriteLoader>.Instance.others.adminGift;
        }
    }

    /// <summary>
    /// Builds a list where each gift type appears several times and picks one entry, so more copies
    /// mean more chances. For example, with all five boosts unlocked and well stocked, lives full
    /// and no jackpot, the list holds 5×2 boost entries plus 12 gems, and gems make up 12 of the 22
    /// entries.
    /// </summary>
    public GiftReward GetRandomGift(bool includeJackpot = false)
    {
        var list = new List<GiftType>();
        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Arrow))
        {
            var amt = 2;
            // A player holding 5 or fewer arrows gets a third copy, which raises the chance of
            // being topped up.
            if (WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Arrow) <= 5)
            {
                amt++;
            }

            list.AddN(GiftType.ARROW, amt);
        }

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Bomb))
        {
            var amt = 2;
            if (WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Bomb) <= 5)
            {
                amt++;
            }

            list.AddN(GiftType.BOMB, amt);
        }

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Magic))
        {
            var amt = 2;
            if (WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Magic) <= 5)
            {
                amt++;
            }

            list.AddN(GiftType.COLORFUL, amt);
        }

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Fireball))
        {
            var amt = 2;
            // Fireball and Snake use a lower stock threshold of 3 instead of 5.
            if (WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Fireball) <= 3)
            {
                amt++;
            }

            list.AddN(GiftType.FIREBALL, amt);
        }

        if (WelrinorSingleton<UnlockManager>.Instance.IsUnlocked(BoostType.Snake))
        {
            var amt = 2;
            if (WelrinorSingleton<BoostManager>.Instance.GetBoostCount(BoostType.Snake) <= 3)
            {
                amt++;
            }

            list.AddN(GiftType.SNAKE, amt);
        }

        // Lives are offered only while they are not full, so a full player cannot win a life they
        // could not use.
        if (!WelrinorSingleton<ItemManager>.Instance.IsLifeFull())
        {
            list.AddN(GiftType.LIFE, 5);
        }

        // GEMS is added unconditionally, so the list is never empty even when no boost is
        // unlocked.
        list.AddN(GiftType.GEMS, 12);

        // JACKPOT gets a single entry and only when asked for. None of the award paths in this
        // document has a case for it, so it reaches their default branches.
        if (includeJackpot)
        {
            list.Add(GiftType.JACKPOT);
        }

        return new GiftReward(list.pickRandom<GiftType>());
    }

    /// <summary>
    /// UNKNOWN is the type the parameterless GiftReward constructor assigns.
    /// </summary>
    public enum GiftType
    {
        JACKPOT = 0,
        GEMS = 1,
        LIFE = 2,
        BOMB = 3,
        COLORFUL = 4,
        ARROW = 6,
        FIREBALL = 9,
        SNAKE = 10,
        UNKNOWN = 100
    }

    /// <summary>
    /// Batch version of GiveGift. With no GiftUI, or with the game paused or time-scaled, every
    /// gift is credited immediately with no animation.
    /// </summary>
    public void GiveGifts(List<GiftReward> myGiftsList)
    {
        if (WelrinorSingletonScene<GiftUI>.HasInstance && Time.timeScale == 1f)
        {
            WelrinorSingletonScene<GiftUI>.Instance.GiveGifts(myGiftsList);
        }
        else
        {
            foreach (var gift in myGiftsList)
            {
                AwardGiftImmediately(gift);
            }
        }
    }

    /// <summary>
    /// One gift: a type, an amount and the reason it was given. The Id distinguishes gifts that
    /// have the same type and amount.
    /// </summary>
    public class GiftReward
    {
        public string Id;
        public GiftType type;
        public int quantity;
        public ReasonLabel reason;

        /// <summary>
        /// Every constructor chains into the three-argument one, so each instance gets a fresh Guid
        /// Id. The defaults are UNKNOWN, quantity 1 and ReasonLabel.Unknown.
        /// </summary>
        public GiftReward() : this(GiftType.UNKNOWN)
        {
        }

        public GiftReward(GiftType type) : this(type, 1, ReasonLabel.Unknown)
        {
        }

        public GiftReward(GiftType type, int quantity, ReasonLabel reason)
        {
            // GiftUI matches pending gifts by this Id when removing them.
            Id = Guid.NewGuid().ToString();
            this.type = type;
            this.quantity = quantity;
            this.reason = reason;
        }

        public override string ToString()
        {
            return string.Format("[{0}:{1}:{2}]", type.ToString(), quantity, reason);
        }

        /// <summary>
        /// Compares only type and quantity; Id and reason are ignored.
        /// </summary>
        public bool IsSameValue(GiftReward gift)
        {
            return type == gift.type && quantity == gift.quantity;
        }
    }

    /// <summary>
    /// initialPos is forwarded to GiftUI as the mover's start position; it is unused on the
    /// immediate path.
    /// </summary>
    public void AddGems(int gems, ReasonLabel label, Vector3? initialPos = null)
    {
        GiveGift(new GiftReward(GiftType.GEMS, gems, label), initialPos);
    }

    public void AddLife(int life, ReasonLabel label)
    {
        GiveGift(new GiftReward(GiftType.LIFE, life, label));
    }

    /// <summary>
    /// Animates through GiftUI only when one exists and timeScale is exactly 1. In both branches
    /// onAwarded runs after the credit is applied: GiftUI calls it when the mover arrives, and here
    /// it is called right after AwardGiftImmediately.
    /// </summary>
    public void GiveGift(GiftReward mygift, Vector3? initialPos = null, Action onAwarded = null)
    {
        if (WelrinorSingletonScene<GiftUI>.HasInstance && Time.timeScale == 1f)
        {
            WelrinorSingletonScene<GiftUI>.Instance.GiveGift(mygift, initialPos, onAwarded);
        }
        else
        {
            AwardGiftImmediately(mygift);
            if (onAwarded != null) { onAwarded.Invoke(); }
        }
    }

    /// <summary>
    /// Credits one gift to the player's inventory. GiftUI also calls this when a mover arrives, so
    /// the credit happens exactly where this method is reached, never when the animation starts.
    /// </summary>
    public void AwardGiftImmediately(GiftReward mygift)
    {
        switch (mygift.type)
        {
            case GiftType.GEMS:
                WelrinorSingleton<ItemManager>.Instance.AddGems(mygift.quantity, mygift.reason);
                break;

            case GiftType.LIFE:
                // The reason is not passed for lives, unlike gems and boosts.
                WelrinorSingleton<ItemManager>.Instance.AddLife(mygift.quantity);
                break;

            case GiftType.BOMB:
                WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Bomb, mygift.quantity, false, mygift.reason, true);
                break;

            case GiftType.COLORFUL:
                WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Magic, mygift.quantity, false, mygift.reason, true);
                break;

            case GiftType.ARROW:
                WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Arrow, mygift.quantity, false, mygift.reason, true);
                break;

            case GiftType.FIREBALL:
                WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Fireball, mygift.quantity, false, mygift.reason, true);
                break;

            case GiftType.SNAKE:
                WelrinorSingleton<BoostManager>.Instance.AddBoost(BoostType.Snake, mygift.quantity, false, mygift.reason, true);
                break;

            // Unmatched types, including JACKPOT and UNKNOWN, are logged and nothing is credited.
            default:
                WelrinorLog.Error("Invalid gift: " + mygift);
                return;
        }
    }
}
