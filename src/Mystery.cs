/*
 * A mystery box pickup. On first contact it plays the power-up sound, spawns the explosion and
 * picks one entry from m_listItem, weighted by m_ratio. It then triggers the shield, the magnet,
 * or a heal of m_value, and despawns. A NONE entry matches no case and does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mystery : Hazard {

    public enum MYSTERYBOX_ENUM {
        NONE,
        SHIELD,
        MAGNET,
        MANDAGE
    }

    [System.Serializable]
    class MysteryItem {
        public MYSTERYBOX_ENUM m_typeMystery;
        /// <summary>
        /// A weight on a 0 to 99 scale. Entries are tested in list order.
        /// </summary>
        public float m_ratio;
        public int m_value;
    }

    [SerializeField]
    private List<MysteryItem> m_listItem;

    public override void Init(Vector3 beginPoint, Vector3 endPoint, BUILDING_SIDE buildingSide) {
        m_beginPoint = beginPoint;
        m_endPoint = endPoint;
        m_buildingSide = buildingSide;
        gameObject.active = true;
        m_isMove = true;
    }

    public override void OnCollsitionPlayer(Vector3 position) {
        if (!isCollision) {
            isCollision = true;

            MonoSingleton<SoundManager>.Api.PlaySound(SoundName.PowerUp);

            OnExplosion(position);
            excuteMysteryBox();
            DisableObject(0);
        }
    }

    private void excuteMysteryBox() {
        MysteryItem typeMysteryBox = getTypeRandom();
        // Fires when the roll falls past the sum of all ratios.
        Assert.True(typeMysteryBox != null, "Type Random is none");
        switch (typeMysteryBox.m_typeMystery) {
            case MYSTERYBOX_ENUM.SHIELD:
                ApiSingleton<SkillControl>.Api.ActionSkillShield();
                break;
            case MYSTERYBOX_ENUM.MAGNET:
                ApiSingleton<SkillControl>.Api.ActionSkillMagnet();
                break;
            case MYSTERYBOX_ENUM.MANDAGE:
                ApiSingleton<SkillControl>.Api.HealingBloodPlayer(typeMysteryBox.m_value);
                break;
        }

    }

    private MysteryItem getTypeRandom() {
        // The int overload returns 0 to 98. For example, with ratios 50, 30 and 20, a roll of 65
        // fails the first entry, leaves 15 and picks the second.
        float ratio = Random.Range(0, 99);

        for (int i = 0; i < m_listItem.Count; i++) {
            if (ratio < m_listItem[i].m_ratio) {
                return m_listItem[i];
            }

            ratio -= m_listItem[i].m_ratio;
        }

        // Reached when the roll is at least the sum of all ratios. For example, ratios summing to
        // 60 with a roll of 70.
        return null;
    }
}
