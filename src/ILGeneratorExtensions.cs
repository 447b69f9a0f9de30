using System;
using System.Reflection.Emit;

internal static class ILGeneratorExtensions
{
    /// <summary>
    /// Loads the first argument and casts it to the specified type.
    /// </summary>
    /// <param name="generator">The IL builder.</param>
    /// <param name="type">The type.</param>
    public static void EmitUnboxOrCast(this ILGenerator generator, Type type)
    {
        // Loads argument 0 as the source object; for value types Unbox leaves a managed pointer to
        // the boxed data rather than a copy, so instance calls act on the boxed value itself.
        generator.Emit(OpCodes.Ldarg_0);

        if (TypeChecks.kio(type))
        {
            generator.Emit(OpCodes.Unbox, type);
        }
        else
        {
            generator.Emit(OpCodes.Castclass, type);
        }
    }

    /// <summary>
    /// Loads the element at <paramref name="position"/> of an <code>object[]</code> argument onto the stack.
    /// Assumes that arguments are stored as an <code>object[]</code> always.
    /// This is what <see cref="System.Reflection.MethodInfo.Invoke(object, object[])"/> does.
    /// </summary>
    /// <param name="generator">The IL builder.</param>
    /// <param name="argument">The index of the <code>object[]</code> that holds the required value.</param>
    /// <param name="position">The position of the argument.</param>
    public static void EmitLoadArrayElement(this ILGenerator generator, int argument, int position)
    {
        // The index of the object[] is an argument slot index, so Ldarg with an operand is used
        // instead of the short forms that only cover slots 0 to 3.
        generator.Emit(OpCodes.Ldarg, argument);
        generator.Emit(OpCodes.Ldc_I4, position);
        // Ldelem_Ref leaves an object reference on the stack; value-type parameters still need
        // EmitUnboxAnyOrCast afterwards.
        generator.Emit(OpCodes.Ldelem_Ref);
    }

    /// <summary>
    /// Boxes a value of the <paramref name="type"/> on the stack, or casts it if it is a reference.
    /// </summary>
    /// <param name="generator">The IL builder.</param>
    /// <param name="type">The type.</param>
    public static void EmitBoxOrCast(this ILGenerator generator, Type type)
    {
        if (TypeChecks.kio(type))
        {
            // Box is only valid for value types; reference types already are objects, so only a
            // Castclass is needed.
            generator.Emit(OpCodes.Box, type);
        }
        else
        {
            generator.Emit(OpCodes.Castclass, type);
        }
    }

    /// <summary>
    /// Gets the <paramref name="type"/> out of an <code>object</code> on the stack.
    /// </summary>
    /// <param name="generator">The IL builder.</param>
    /// <param name="type">The type.</param>
    public static void EmitUnboxAnyOrCast(this ILGenerator generator, Type type)
    {
        if (TypeChecks.kio(type))
        {
            // Unbox_Any copies the value out of the box, unlike Unbox, which yields an address.
            generator.Emit(OpCodes.Unbox_Any, type);
        }
        else
        {
            generator.Emit(OpCodes.Castclass, type);
        }
    }

    /// <summary>
    /// Emits a call to the given method.
    /// </summary>
    /// <param name="generator">The IL builder.</param>
    /// <param name="info">The method to call.</param>
    public static void EmitCallMethod(this ILGenerator generator, System.Reflection.MethodInfo info)
    {
        // Callvirt is kept for overridable methods so overrides are dispatched; final or
        // non-virtual methods take a direct Call.
        if (!info.IsFinal && info.IsVirtual)
        {
            generator.Emit(OpCodes.Callvirt, info);
        }
        else
        {
            generator.Emit(OpCodes.Call, info);
        }
    }

    public static void EmitReturn(this ILGenerator generator)
    {
        generator.Emit(OpCodes.Ret);
    }
}
