/*
 * Adds the given amount to the player's Energy value held by GameCore.PlayerProperties.
 */
using UnityEngine;

public class EnergyReward : MonoBehaviour {

	public void RewardEnergy(int _amount) {
		GameCore.PlayerProperties.Energy += _amount;
	}

}
