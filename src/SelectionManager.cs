/*
 * Holds the party as plain ids, with -1 marking an empty place: one leader and three escort slots.
 * It only records joins and leaves and answers queries, and its answers in CanJoin and CanLeave
 * depend on the game manager's phase.
 */
using UnityEngine;

public class SelectionManager : MonoBehaviour {
    //SelectionManager sólo se encarga del flujo de datos

    //Miembros del grupo (IDs!)
    public int leaderId;
    public int [] scortIds;

    private void Awake () {
        leaderId = -1;
        scortIds = new int [] { -1, -1, -1 };
    }

    public void AddLeaderId (int id) {
        leaderId = id;
    }

    /// <summary>
    /// Fills the first free slot and returns its index, or -1 when all three are taken.
    /// </summary>
    public int AddScortId (int id) {
        for (int i = 0; i < scortIds.Length; i++) {
            if (scortIds[i] == -1) {
                scortIds[i] = id;
                return i;
            }
        }
        Debug.Log ("Todos los huecos están ocupados");
        return -1;
    }

    public void RemoveLeader () {
        leaderId = -1;
    }

    public void RemoveIdFromScorts (int id) {
        for (int i = 0; i < scortIds.Length; i++) {
            if (scortIds[i] == id) {
                scortIds[i] = -1;
                break;
            }
        }
    }

    public bool CanJoin (int id) {
        // In the leader phase a full team doesn't block a join, since the new leader replaces the
        // old one; a party member can never join twice.
        return (!TeamComplete () || Managers.gameManager.phase == GameManager.GamePhase.LeaderSelection) && !IsCharacterIdInParty (id);
    }

    /// <summary>
    /// In the leader phase only the leader may leave; in the escort phase any member except the
    /// leader may.
    /// </summary>
    public bool CanLeave (int id) {
        if (Managers.gameManager.phase == GameManager.GamePhase.LeaderSelection) {
            return IsCharacterIdInParty (id) && id == leaderId;
        } else {
            return IsCharacterIdInParty (id) && id != leaderId;
        }

    }

    public bool IsCharacterIdInParty (int id) {
        if (id == leaderId) {
            return true;
        }

        foreach (int i in scortIds) {
            if (i == id) {
                return true;
            }
        }
        return false;
    }

    public bool HasLeader () {
        return leaderId != -1;
    }

    public bool TeamComplete () {
        return System.Array.TrueForAll (scortIds, t => t != -1) && leaderId != -1;
    }

}
