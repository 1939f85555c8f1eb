/*
 * Serializable enums for the chosen character, its movement state and its lane. NONE is -1, while
 * the three characters take the values 0 to 2.
 */
using UnityEngine;
using System;

namespace CharacterProperties {
    [Serializable]
    public enum CHARACTER_TYPE {
        NONE = -1,
        CHARACTER1 = 0,
        CHARACTER2 = 1,
        CHARACTER3 = 2
    }



    [Serializable]
    public enum CHARACTER_STATUS {
        NORMAL,
        RUN,
        JUMP,
        FALLEN,
        STRIP,
        DEATH,
        DOUBLE_JUMP
    }

    [Serializable]
    public enum CHARACTER_LANE {
        LEFT,
        CENTER,
        RIGHT
    }
}
