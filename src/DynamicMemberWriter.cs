using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

internal sealed class DynamicMemberWriter : SerializerBase
{
	private readonly Hashtable callSites = new Hashtable();

	public DynamicMemberWriter(CsvWriter dispatchDelegate)
		: base(dispatchDelegate)
	{
	}

	protected override Action<T> BuildAction<T>(T cursor)
	{
		return WriteMembers<T>;
	}

	private object GetMemberValue(string Name, IDynamicMetaObjectProvider cursor)
	{
		// Binding is costly, so one call site is cached per member name and reused for every
		// object written.
		CallSite<Func<CallSite, IDynamicMetaObjectProvider, object>> callSite = (CallSite<Func<CallSite, IDynamicMetaObjectProvider, object>>)callSites[Name];
		if (callSite == null)
		{
			CSharpArgumentInfo[] source = new CSharpArgumentInfo[1]
			{
				CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
			};
			callSites[Name] = callSite = CallSite<Func<CallSite, IDynamicMetaObjectProvider, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, Name, typeof(DynamicMemberWriter), source));
		}
		return callSite.Target(callSite, cursor);
	}

	private void WriteMembers<T>(T newCursor)
	{
		IDynamicMetaObjectProvider p = (IDynamicMetaObjectProvider)newCursor;
		_ = p.GetType();
		ParameterExpression parameterExpression = Expression.Parameter(typeof(T), StringResolver.GetString(-1079766728));
		IEnumerable<string> enumerable = p.GetMetaObject(parameterExpression).GetDynamicMemberNames();
		// When a name comparer is configured, members are written in that order. Otherwise they
		// keep the order the provider reports, which may differ from object to object.
		if (GetFirstTarget().__nf67e66cd903be19404962b41().__n6fe3933fc2a8d3843eeb1c87() != null)
		{
			enumerable = enumerable.OrderBy(n => n, GetFirstTarget().__nf67e66cd903be19404962b41().__n6fe3933fc2a8d3843eeb1c87());
		}
		foreach (string item in enumerable)
		{
			// Each value goes through the runtime binder, so it matches what dynamic member access
			// in C# would return.
			object obj = GetMemberValue(item, p);
			GetFirstTarget().__n213464ce19ab6a334e2f921e<object>(obj);
		}
	}
}
