/*
 * Handles skill effects on the character: healing and damage are forwarded to GameControl, and a
 * shield flag kept in CharacterModel can absorb a hit. Shield and magnet entry and exit are
 * announced through public Action events, each raised by a Notify method that skips it when
 * nothing is subscribed. Magnet skills only raise events and keep no state here.
 */
using System;
using UnityEngine;

public class SkillControl : ApiSingleton<SkillControl>
{
    public System.Action OnCharacterPoison;
    public System.Action OnCharacterEnterShield;
    public System.Action OnCharacterExitShield;

    public System.Action OnCharacterEnterMagnet;
    public System.Action OnCharacterExitMagnet;
    /**healing blood**/
    public void HealingBloodPlayer(int blood)
    {
        // Adds blood through GameControl, which also refreshes the blood display.
        ApiSingleton<GameControl>.Api.HealingBloodPlayer(blood);
    }

    /**Attack **/
    public void ActionSkillPosion()
    {

    }
    public void AttackPoision(int m_damage)
    {
        // A shield absorbs the whole hit and is consumed. Example: with a shield active, a
        // 30-damage poison removes the shield and costs no blood; without one, 30 blood is lost
        // and the poison event fires.
        if (MonoSingleton<CharacterModel>.Api.HasShield)
        {
            ExitSkillShield();
        }
        else
        {
            ApiSingleton<GameControl>.Api.AttackDamageToPlayer(m_damage);
            NotifyOnCharacterPoison();
        }
    }

    public void AttackDamagePlayer(int m_damage)
    {
        // Same shield rule as AttackPoision, but no poison event is raised.
        if (MonoSingleton<CharacterModel>.Api.HasShield)
        {
            ExitSkillShield();
        }
        else
        {
            ApiSingleton<GameControl>.Api.AttackDamageToPlayer(m_damage);
        }
    }

    /**
      * Skill Shield
      */
    public void ActionSkillShield()
    {
        // The shield flag is set before listeners are told, so they read HasShield as true.
        CharacterHasShield();
        NotifyOnCharacterEnterShield();
    }
    public void ExitSkillShield()
    {
        // Clears the flag before notifying; it runs both when a shield absorbs a hit and when the
        // skill ends.
        MonoSingleton<CharacterModel>.Api.HasShield = false;
        NotifyOnCharacterExitShield();
    }
    public void CharacterHasShield()
    {
        MonoSingleton<CharacterModel>.Api.HasShield = true;
    }

    /**
     *Skill Magnet
     */
    public void ActionSkillMagnet()
    {
        NotifyOnCharacterEnterMagnet();
    }
    public void ExitSkillMagnet()
    {
        NotifyOnCharacterExitMagnet();
    }

    public void NotifyOnCharacterPoison()
    {
        if (OnCharacterPoison != null)
        {
            OnCharacterPoison();
        }
    }
    public void NotifyOnCharacterEnterShield()
    {
        if (OnCharacterEnterShield != null)
        {
            OnCharacterEnterShield();
        }
    }
    public void NotifyOnCharacterExitShield()
    {
        if (OnCharacterExitShield != null)
        {
            OnCharacterExitShield();
        }
    }
    public void NotifyOnCharacterEnterMagnet()
    {
        if (OnCharacterEnterMagnet != null)
        {
            OnCharacterEnterMagnet();
        }
    }
    public void NotifyOnCharacterExitMagnet()
    {
        if (OnCharacterExitMagnet != null)
        {
            OnCharacterExitMagnet();
        }
    }
}
