using System;

internal sealed class MethodCallBuilder
{
    private Emitter s;
    private OptionsBuilder f;
    private EmitOptions p;
    private InboundMessage c;
    
    public Emitter Emitter()
    {
        return s;
    }

    protected void SetEmitter(Emitter s)
    {
        this.s = s;
    }

    public OptionsBuilder TypeRef()
    {
        return f;
    }

    protected void SetTypeRef(OptionsBuilder f)
    {
        this.f = f;
    }

    public EmitOptions MethodRef()
    {
        return p;
    }

    public void SetMethodRef(EmitOptions p)
    {
        this.p = p;
    }

    public InboundMessage ScopeRef()
    {
        return c;
    }

    public void SetScopeRef(InboundMessage c)
    {
        this.c = c;
    }

    /// <summary>
    /// A non-empty names array replaces any earlier arguments instead of appending to them.
    /// </summary>
    public MethodCallBuilder SetArguments(string[] names)
    {
        if (names == null || names.Length == 0)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1079762940));
        }

        Emitter().Arguments().Clear();
        Emitter().Arguments().AddRange(names);
        Emitter().SetHasArguments(true);
        return this;
    }

    public MethodCallBuilder EmitInt(int i)
    {
        Emitter().SetInt(i);
        return this;
    }

    public MethodCallBuilder EmitOffset(int i)
    {
        Emitter().SetOffset(i);
        Emitter().SetHasOffset(true);
        return this;
    }

    public MethodCallBuilder MarkTail()
    {
        Emitter().SetTail(true);
        return this;
    }

    public MethodCallBuilder MarkTail(bool tail)
    {
        Emitter().SetTail(tail);
        return this;
    }

    public MethodCallBuilder SetConstantValue(object value)
    {
        // null is accepted only for reference-typed parameters.
        if (value == null && Emitter().Parameter().ParameterType.IsValueType)
        {
            throw new ArgumentException(StringResolver.GetString(-1079762919)+Emitter().Parameter().ParameterType.FullName+StringResolver.GetString(-1079762672));
        }
        else if (value != null && value.GetType() != Emitter().Parameter().ParameterType)
        {
            throw new ArgumentException(StringResolver.GetString(-1079762748)+value.GetType().FullName + StringResolver.GetString(-1079762881)+ Emitter().Parameter().ParameterType.FullName + StringResolver.GetString(-1079756908));
        }

        Emitter().ConstantValue = value;
        Emitter().SetHasConstantValue(true);
        return this;
    }

    public MethodCallBuilder SetOperandValue(object value)
    {
        if (value == null && Emitter().Parameter().ParameterType.IsValueType)
        {
            throw new ArgumentException(StringResolver.GetString(-1079762919) + Emitter().Parameter().ParameterType.FullName + StringResolver.GetString(-1079762803));
        }
        else if (value != null && value.GetType() != Emitter().Parameter().ParameterType)
        {
            throw new ArgumentException(StringResolver.GetString(-1079762784) + value.GetType().FullName + StringResolver.GetString(-1079762881) + Emitter().Parameter().ParameterType.FullName + StringResolver.GetString(-1079756908));
        }

        Emitter().OperandValue = value;
        Emitter().SetHasOperandValue(true);
        return this;
    }

    public MethodCallBuilder MarkOptional()
    {
        Emitter().SetOptional(true);
        return this;
    }

    public MethodCallBuilder SetSerializer(IObjectSerializer serializer)
    {
        Emitter().SetSerializer(serializer);
        return this;
    }

    /// <summary>
    /// Scope token wins when a scope is set; otherwise the emitter supplies its own token.
    /// </summary>
    internal int ResolveToken()
    {
        if (ScopeRef() != null)
        {
            return ScopeRef().GetToken();
        }

        return Emitter().GetToken();
    }
}
