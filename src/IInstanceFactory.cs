/*
 * Factory with an enabled flag, a Type filter, a raw factory delegate and object or generic
 * creation.
 */
using System;

internal interface IInstanceFactory
{
	bool IsEnabled();

	Func<Type, bool> GetTypeFilter();

	Func<Type, object[], object> GetFactory();

	object CreateInstance(Type p0, object[] p1);

	T CreateInstance<T>(object[] p0);
}
