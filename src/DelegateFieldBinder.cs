using System;
using System.Reflection;
using System.Reflection.Emit;

internal class DelegateFieldBinder
{
	private const int TypeTokenKey = 257411485;
	private const int MethodTokenKey = 2102026501;
	private const int ConstructorTokenKey = 599250654;
	private const int FieldTokenKey = 305353467;

	private static ModuleHandle moduleHandle;

	static DelegateFieldBinder()
	{
		// Every token resolves only against this assembly's manifest module.
		moduleHandle = typeof(DelegateFieldBinder).Assembly.ManifestModule.ModuleHandle;
	}

	public static void BindMethodToField(int typeToken, int methodToken, int fieldToken)
	{
		// Each incoming token is XORed with its kind's key to recover the metadata token;
		// constructors use a separate key from methods.
		RuntimeTypeHandle typeHandle = moduleHandle.ResolveTypeHandle(typeToken ^ TypeTokenKey);
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle(methodToken ^ MethodTokenKey);
		FieldInfo field = FieldInfo.GetFieldFromHandle(moduleHandle.ResolveFieldHandle(fieldToken ^ FieldTokenKey));
		Type type = Type.GetTypeFromHandle(typeHandle);
		MethodInfo method = (MethodInfo)MethodBase.GetMethodFromHandle(methodHandle);
		WriteMethodDelegate(field, type, method);
	}

	public static void BindGenericMethodToField(int typeToken, int methodToken, int declaringTypeToken, int fieldToken)
	{
		RuntimeTypeHandle typeHandle = moduleHandle.ResolveTypeHandle(typeToken ^ TypeTokenKey);
		FieldInfo field = FieldInfo.GetFieldFromHandle(moduleHandle.ResolveFieldHandle(fieldToken ^ FieldTokenKey));
		Type type = Type.GetTypeFromHandle(typeHandle);
		// The declaring type's handle is passed so that a member of a generic type resolves
		// against that exact instantiation.
		MethodInfo method = (MethodInfo)MethodBase.GetMethodFromHandle(
			moduleHandle.ResolveMethodHandle(methodToken ^ MethodTokenKey),
			moduleHandle.ResolveTypeHandle(declaringTypeToken ^ TypeTokenKey));
		WriteMethodDelegate(field, type, method);
	}

	public static void BindConstructorToField(int typeToken, int constructorToken, int fieldToken)
	{
		RuntimeTypeHandle typeHandle = moduleHandle.ResolveTypeHandle(typeToken ^ TypeTokenKey);
		RuntimeMethodHandle constructorHandle = moduleHandle.ResolveMethodHandle(constructorToken ^ ConstructorTokenKey);
		FieldInfo field = FieldInfo.GetFieldFromHandle(moduleHandle.ResolveFieldHandle(fieldToken ^ FieldTokenKey));
		Type type = Type.GetTypeFromHandle(typeHandle);
		ConstructorInfo constructor = (ConstructorInfo)MethodBase.GetMethodFromHandle(constructorHandle);
		WriteConstructorDelegate(field, type, constructor);
	}

	public static void BindGenericConstructorToField(int typeToken, int constructorToken, int declaringTypeToken, int fieldToken)
	{
		RuntimeTypeHandle typeHandle = moduleHandle.ResolveTypeHandle(typeToken ^ TypeTokenKey);
		FieldInfo field = FieldInfo.GetFieldFromHandle(moduleHandle.ResolveFieldHandle(fieldToken ^ FieldTokenKey));
		Type type = Type.GetTypeFromHandle(typeHandle);
		// The declaring type's handle is passed so that a constructor of a generic type resolves
		// against that exact instantiation.
		ConstructorInfo constructor = (ConstructorInfo)MethodBase.GetMethodFromHandle(
			moduleHandle.ResolveMethodHandle(constructorToken ^ ConstructorTokenKey),
			moduleHandle.ResolveTypeHandle(declaringTypeToken ^ TypeTokenKey));
		WriteConstructorDelegate(field, type, constructor);
	}

	private static void WriteMethodDelegate(FieldInfo field, Type delegateType, MethodInfo method)
	{
		if (method.IsStatic)
		{
			// Static methods need no stub; the delegate binds directly, so the field's type must
			// match the method's signature.
			field.SetValue(null, Delegate.CreateDelegate(field.FieldType, method));
			return;
		}

		ParameterInfo[] parameters = method.GetParameters();
		// Slot 0 holds the receiver, so a method with two parameters gives three stub parameters:
		// receiver, then the two originals in order.
		int count = parameters.Length + 1;
		Type[] parameterTypes = new Type[count];
		// Value-type receivers are passed by reference so the call acts on the caller's instance
		// rather than a boxed copy; reference types arrive as object.
		parameterTypes[0] = method.DeclaringType.IsValueType ? method.DeclaringType.MakeByRefType() : typeof(object);
		for (int i = 1; i < count; i++)
		{
			parameterTypes[i] = parameters[i - 1].ParameterType;
		}

		// The delegate type is the owner and visibility checks are skipped, so the stub can call
		// members that are not public.
		DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, method.ReturnType, parameterTypes, delegateType, true);
		ILGenerator il = dynamicMethod.GetILGenerator();
		il.Emit(OpCodes.Ldarg_0);
		EmitLoadArguments(il, 1, count);
		// Internal (assembly) fields get virtual dispatch; every other field calls the exact
		// method named, bypassing overrides.
		il.Emit(field.IsAssembly ? OpCodes.Callvirt : OpCodes.Call, method);
		il.Emit(OpCodes.Ret);
		field.SetValue(null, dynamicMethod.CreateDelegate(delegateType));
	}

	private static void WriteConstructorDelegate(FieldInfo field, Type delegateType, ConstructorInfo constructor)
	{
		ParameterInfo[] parameters = constructor.GetParameters();
		int count = parameters.Length;
		Type[] parameterTypes = new Type[count];
		for (int i = 0; i < count; i++)
		{
			parameterTypes[i] = parameters[i].ParameterType;
		}

		// The stub returns the constructed instance and takes exactly the constructor's
		// parameters, with no receiver slot.
		DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, constructor.DeclaringType, parameterTypes, delegateType, true);
		ILGenerator il = dynamicMethod.GetILGenerator();
		EmitLoadArguments(il, 0, count);
		il.Emit(OpCodes.Newobj, constructor);
		il.Emit(OpCodes.Ret);
		field.SetValue(null, dynamicMethod.CreateDelegate(delegateType));
	}

	/// <summary>
	/// Emits loads for arguments start through end-1, using the short opcodes for indices 0 to 3.
	/// </summary>
	private static void EmitLoadArguments(ILGenerator il, int start, int end)
	{
		for (int index = start; index < end; index++)
		{
			switch (index)
			{
			case 0:
				il.Emit(OpCodes.Ldarg_0);
				break;
			case 1:
				il.Emit(OpCodes.Ldarg_1);
				break;
			case 2:
				il.Emit(OpCodes.Ldarg_2);
				break;
			case 3:
				il.Emit(OpCodes.Ldarg_3);
				break;
			default:
				il.Emit(OpCodes.Ldarg_S, (byte)index);
				break;
			}
		}
	}
}
