/*
 * Disposable record set that adds row checks and enumeration: HasNext and HasNextAsync test for
 * another row, and Enumerate, ToAsync and ToAsyncSequence give the element type as a generic
 * argument, a T value or a Type.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

internal interface IAsyncQueryRunner : IRecordSet, IDisposable
{
	bool IsEmpty();

	bool HasNext();

	Task<bool> HasNextAsync();

	IEnumerable<T> Enumerate<T>();

	IEnumerable<T> Enumerate<T>(T p0);

	IEnumerable<object> Enumerate(Type p0);

	IEnumerable<T> Wrap<T>(T p0);

	/// <summary>
	/// The async forms take a CancellationToken.
	/// </summary>
	IAsyncSource<T> ToAsync<T>(CancellationToken p0);

	IAsyncSource<T> ToAsync<T>(T p0, CancellationToken p1);

	IAsyncSource<object> ToAsync(Type p0, CancellationToken p1);

	IAsyncSource<T> ToAsyncSequence<T>(T p0, CancellationToken p1);
}
