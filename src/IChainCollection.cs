/*
 * Collection of DataSeries, listed whole or looked up by ChainKey.
 */
using System.Collections.Generic;

internal interface IChainCollection
{
	List<DataSeries> GetItems();

	DataSeries this[ChainKey p0]
	{
		get;
	}
}
