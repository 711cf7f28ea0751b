/*
 * Runs a PlayBuilder pipeline over the stored FieldEvents and returns one of three results: a
 * chosen play, a text report, or the playable cards after fewer scoring steps. Each call builds a
 * new PlayBuilder, so nothing carries over between calls.
 */
using System.Collections.Generic;

public class AI
{
	private FieldEvents events;

	public AI(FieldEvents events)
	{
		this.events = events;
	}

	public Play EnemyProcessPlay()
	{
		return new PlayBuilder(events).GenerateAllPlays().FilterByCost().EvaluateTarget()
			.EvaluateProduction()
			.EvaluateCharactersOnBuildings()
			.EvaluateGiantAndCustomBias()
			.AddEmptyPlay()
			.GetTopPlayRandom(3);
	}

	public string GenerateAndPrint()
	{
		return new PlayBuilder(events).GenerateAllPlays().FilterByCost().EvaluateTarget()
			.EvaluateProduction()
			.EvaluateCharactersOnBuildings()
			.EvaluateGiantAndCustomBias()
			.AddEmptyPlay()
			.GetReport();
	}

	/// <summary>
	/// Stops after EvaluateProduction and skips the later bias steps and the empty play.
	/// </summary>
	public List<Card> GetPlayableCards()
	{
		return new PlayBuilder(events).GenerateAllPlays().FilterByCost().EvaluateTarget()
			.EvaluateProduction()
			.GetPlayableCards();
	}
}
