/*
 * A singleton that holds per-character animation settings and returns the entry whose
 * CharacterType matches the character selected in CharacterSelected.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterAnimationConfig : MonoSingleton<CharacterAnimationConfig>
{
    public List<AnimationConfig> animationConfigs;
    public AnimationConfig GetAnimationConfigCharacterCurrent()
    {
        CHARACTER_TYPE characterType = CharacterSelected.Api.CharacterSeletedCurrent;
        Debug.LogError("characterType " + characterType);
        // Find returns the first match, so later duplicates are ignored; with no match it returns
        // null, which the assertion reports.
        AnimationConfig animConfig = animationConfigs.Find(c => c.CharacterType == characterType);
        Assert.True(animConfig != null, characterType + " animation config null ");
        return animConfig;
    }
}
