/*
 * Row-level record access: cells are reached by column index, by name, or by name plus an int,
 * either as raw strings or converted to a Type or generic T, optionally through an
 * IObjectSerializer instance or a TConverter type argument. Get overloads return the value, while
 * TryGet overloads report success as a bool and pass the value out.
 */
using System;

internal interface IRecordSet
{
	int GetCount();

	int GetFieldCount();

	/// <summary>
	/// Columns is nullable, so code must handle a set with no column names.
	/// </summary>
	string[]? Columns { get; }

	IRowSource GetMetadata();

	ErrorKind GetErrorKind();

	IPolicyHost GetCursor();

	/// <summary>
	/// Indexers take the same selectors as the string Get overloads.
	/// </summary>
	string? this[int p0] { get; }

	string? this[string p0] { get; }

	string? this[string p0, int p1] { get; }

	string? Get(int p0);

	string? Get(string p0);

	string? Get(string p0, int p1);

	object? Get(Type p0, int p1);

	object? Get(Type p0, string p1);

	object? Get(Type p0, string p1, int p2);

	object? Get(Type p0, int p1, IObjectSerializer p2);

	object? Get(Type p0, string p1, IObjectSerializer p2);

	object? Get(Type p0, string p1, int p2, IObjectSerializer p3);

	T Get<T>(int p0);

	T Get<T>(string p0);

	T Get<T>(string p0, int p1);

	T Get<T>(int p0, IObjectSerializer p1);

	T Get<T>(string p0, IObjectSerializer p1);

	T Get<T>(string p0, int p1, IObjectSerializer p2);

	/// <summary>
	/// Here the serializer is named by the TConverter type argument instead of being passed as an
	/// instance.
	/// </summary>
	T Get<T, TConverter>(int p0) where TConverter : IObjectSerializer;

	T Get<T, TConverter>(string p0) where TConverter : IObjectSerializer;

	T Get<T, TConverter>(string p0, int p1) where TConverter : IObjectSerializer;

	bool TryGet(Type p0, int p1, out object? p2);

	bool TryGet(Type p0, string p1, out object? p2);

	bool TryGet(Type p0, string p1, int p2, out object? p3);

	bool TryGet(Type p0, int p1, IObjectSerializer p2, out object? p3);

	bool TryGet(Type p0, string p1, IObjectSerializer p2, out object? p3);

	bool TryGet(Type p0, string p1, int p2, IObjectSerializer p3, out object? p4);

	bool TryGet<T>(int p0, out T p1);

	bool TryGet<T>(string p0, out T p1);

	bool TryGet<T>(string p0, int p1, out T p2);

	bool TryGet<T>(int p0, IObjectSerializer p1, out T p2);

	bool TryGet<T>(string p0, IObjectSerializer p1, out T p2);

	bool TryGet<T>(string p0, int p1, IObjectSerializer p2, out T p3);

	bool TryGet<T, TConverter>(int p0, out T p1) where TConverter : IObjectSerializer;

	bool TryGet<T, TConverter>(string p0, out T p1) where TConverter : IObjectSerializer;

	bool TryGet<T, TConverter>(string p0, int p1, out T p2) where TConverter : IObjectSerializer;

	/// <summary>
	/// Read overloads take no column selector, only a generic type, a T value or a Type.
	/// </summary>
	T Read<T>();

	T Read<T>(T p0);

	object? Read(Type p0);
}
