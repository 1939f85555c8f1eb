/*
 * Lobby singleton whose ChangeCharacter method currently has an empty body.
 */
using UnityEngine;

public class LobbyControl : ApiSingleton<LobbyControl> {
	
    public void ChangeCharacter(DIRECTION_SHOP direction) {
        
    }

}
