/*
 * Grid row component for the medal list; its exchange handler has an empty body and it keeps no
 * state.
 */
using UnityEngine;
using Game.Extension;

public class MedalOfHonorGridItem : MonoExtension
{
	private void OnExchange()
	{
	}
}
