/*
 * Gets or replaces the System.Random instance used.
 */
using System;

internal interface IRandomSource
{
	Random GetRandom();

	void SetRandom(Random p0);
}
