/*
 * Each frame, caps the character's current life and gauge points at their maximums.
 */
using UnityEngine;

public  class PlayerFightController : MonoBehaviour 
{	
	public CharacterInfo character;
 	public CharacterInventery inventery;

	void Awake()
	{
 	}

	void Update()
	{		
		// Clamping only runs downward; values below zero are left unchanged.
		if (character.currentLifePoints >character.lifePoints) {
			character.currentLifePoints = character.lifePoints;
		}
		
		if (character.currentGaugePoints > character.maxGaugePoints) {
			character.currentGaugePoints = character.maxGaugePoints;		
		}
	}
}
