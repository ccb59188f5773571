using System;
using System.Reflection;
using Xunit;

namespace Migrator.Tests
{
    public class Animal
    {
        public virtual string Speak(string name)
        {
            return name + " is an animal";
        }

        public string Join(string first, string second, string third, string fourth)
        {
            return first + second + third + fourth;
        }
    }

    public class Dog : Animal
    {
        public override string Speak(string name)
        {
            return name + " is a dog";
        }
    }

    public struct Counter
    {
        public int Value;

        public void Add(int amount)
        {
            Value += amount;
        }
    }

    public class Box<T>
    {
        private readonly T m_Value;

        public Box(T value)
        {
            m_Value = value;
        }

        public T Get()
        {
            return m_Value;
        }
    }

    public class DelegateFieldBinderTests
    {
        public delegate string SpeakCall(object receiver, string name);
        public delegate string JoinCall(object receiver, string first, string second, string third, string fourth);
        public delegate int StaticCall(int a, int b);
        public delegate void CounterCall(ref Counter receiver, int amount);
        public delegate Animal AnimalCreate();
        public delegate int BoxGet(object receiver);
        public delegate Box<int> BoxCreate(int value);

        public static SpeakCall PublicSpeak;
        internal static SpeakCall InternalSpeak = null;
        public static JoinCall AnimalJoin;
        public static StaticCall Subtraction;
        public static CounterCall CounterAdd;
        public static AnimalCreate NewDog;
        public static BoxGet BoxOfIntGet;
        public static BoxCreate NewBoxOfInt;

        [Fact]
        public void BindMethodToField_InstanceMethod_CallsExactlyOnPublicFieldAndVirtuallyOnInternal()
        {
            MethodInfo speak = typeof(Animal).GetMethod("Speak");

            // The same method is bound to both fields; only the field differs.
            DelegateFieldBinder.BindMethodToField(TypeToken(typeof(SpeakCall)), MethodToken(speak), FieldToken("PublicSpeak"));
            DelegateFieldBinder.BindMethodToField(TypeToken(typeof(SpeakCall)), MethodToken(speak), FieldToken("InternalSpeak"));

            // A Dog receiver still gets the Animal text, so the public field's delegate calls
            // Animal.Speak without virtual dispatch.
            Assert.Equal("Rex is an animal", PublicSpeak(new Dog(), "Rex"));
            // The internal field's delegate dispatches virtually and reaches the Dog override.
            Assert.Equal("Rex is a dog", InternalSpeak(new Dog(), "Rex"));
        }

        [Fact]
        public void BindMethodToField_InstanceMethodWithFourParameters_LoadsTheFifthArgument()
        {
            DelegateFieldBinder.BindMethodToField(TypeToken(typeof(JoinCall)), MethodToken(typeof(Animal).GetMethod("Join")), FieldToken("AnimalJoin"));

            // The receiver plus four strings makes five delegate arguments; "abcd" shows every one
            // reached the method in order.
            Assert.Equal("abcd", AnimalJoin(new Animal(), "a", "b", "c", "d"));
        }

        [Fact]
        public void BindMethodToField_StaticMethod_BindsDirectly()
        {
            DelegateFieldBinder.BindMethodToField(TypeToken(typeof(StaticCall)), MethodToken(typeof(DelegateFieldBinderTests).GetMethod("Subtract")), FieldToken("Subtraction"));

            Assert.Equal(7, Subtraction(10, 3));
        }

        [Fact]
        public void BindMethodToField_StructMethod_ChangesCallersInstance()
        {
            DelegateFieldBinder.BindMethodToField(TypeToken(typeof(CounterCall)), MethodToken(typeof(Counter).GetMethod("Add")), FieldToken("CounterAdd"));
            Counter counter = new Counter();

            // Two calls adding 5 and 2 give 7 only if each call changes the caller's struct rather
            // than a copy.
            CounterAdd(ref counter, 5);
            CounterAdd(ref counter, 2);

            Assert.Equal(7, counter.Value);
        }

        [Fact]
        public void BindConstructorToField_ReturnsNewInstance()
        {
            DelegateFieldBinder.BindConstructorToField(TypeToken(typeof(AnimalCreate)), ConstructorToken(typeof(Dog).GetConstructor(Type.EmptyTypes)), FieldToken("NewDog"));

            Assert.IsType<Dog>(NewDog());
        }

        [Fact]
        public void BindGenericMembersToField_ResolveAgainstTheConstructedType()
        {
            Type boxOfInt = typeof(Box<int>);
            // The same TypeSpec token is given to both generic binds so that they resolve against
            // Box<int>, not the open Box<T>.
            int boxOfIntToken = TypeSpecToken(boxOfInt);

            DelegateFieldBinder.BindGenericConstructorToField(TypeToken(typeof(BoxCreate)), ConstructorToken(boxOfInt.GetConstructor(new Type[] { typeof(int) })), boxOfIntToken, FieldToken("NewBoxOfInt"));
            DelegateFieldBinder.BindGenericMethodToField(TypeToken(typeof(BoxGet)), MethodToken(boxOfInt.GetMethod("Get")), boxOfIntToken, FieldToken("BoxOfIntGet"));

            Box<int> box = NewBoxOfInt(42);
            Assert.Equal(42, BoxOfIntGet(box));
        }

        public static int Subtract(int a, int b)
        {
            return a - b;
        }

        private static int TypeToken(Type type)
        {
            // Tokens are XORed with the binder's own key constants, so the binder receives them in
            // the form it expects.
            return type.MetadataToken ^ Key("TypeTokenKey");
        }

        private static int MethodToken(MethodInfo method)
        {
            return method.MetadataToken ^ Key("MethodTokenKey");
        }

        private static int ConstructorToken(ConstructorInfo constructor)
        {
            return constructor.MetadataToken ^ Key("ConstructorTokenKey");
        }

        private static int FieldToken(string name)
        {
            FieldInfo field = typeof(DelegateFieldBinderTests).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            return field.MetadataToken ^ Key("FieldTokenKey");
        }

        private static int Key(string name)
        {
            // The keys are read as raw constant values from private static fields of the binder,
            // so they always match its values.
            return (int)typeof(DelegateFieldBinder).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
        }

        /// <summary>
        /// Returns the key-XORed token of the TypeSpec row in this assembly that names the given
        /// constructed type; rows that need a generic context are skipped, and past the last row
        /// the lookup throws.
        /// </summary>
        private static int TypeSpecToken(Type constructed)
        {
            Module module = typeof(DelegateFieldBinderTests).Module;
            // 0x1B is the TypeSpec table in the ECMA-335 token layout, and its rows are numbered
            // from 1.
            for (int token = 0x1B000001; ; token++)
            {
                try
                {
                    if (module.ResolveType(token) == constructed)
                        return token ^ Key("TypeTokenKey");
                }
                catch (ArgumentOutOfRangeException)
                {
                    throw;
                }
                catch (ArgumentException)
                {
                }
            }
        }
    }
}
