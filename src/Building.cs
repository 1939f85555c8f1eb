/*
 * When despawned, asks GameControl to create a new building, passing the overshoot distance and
 * this building's side.
 */
using UnityEngine;

public class Building : Hazard
{

    protected override void DisableObject(float disResidual) {
        base.DisableObject(disResidual);
        ApiSingleton<GameControl>.Api.NotifyOnCreateNewBuilding(disResidual, m_buildingSide);
    }

}
