/*
 * Builds delegates from expression trees that create, read and write objects of a given type
 * through JsonReader and JsonWriter. BuildReadFunctor's delegate assigns one member per call,
 * picked by JSON name. BuildWriteFunctor's delegate writes each eligible member as a WriteMember
 * call followed by its value, and leaves out values equal to the starting value.
 * BuildReadValueExpression and BuildWriteValueExpression map a type to the matching reader or
 * writer call, and compile inner delegates for the elements of arrays, lists and dictionaries.
 * BuildNewInstanceFunctor and BuildDefaultValueConstantExpression define those starting values, so
 * a member left out when writing comes back when a fresh instance is read into. The Serialize and
 * Deserialize builders wrap a stream in a new writer or reader and write or read one whole value,
 * or a method's arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Util.Common.Json {
    /// <summary>
    /// Json序列化编译器
    /// </summary>
    public static class JsonSerializationCompiler {
        /// <summary>
        /// The core library's module scope name; properties that its types declare are not written
        /// </summary>
        private const string RuntimeLibraryScopeName = "CommonLanguageRuntimeLibrary";
        /// <summary>
        /// 创建类型的实例
        /// </summary>
        public static Func<object> BuildNewInstanceFunctor(Type type) {
            Expression<Func<object>> lambda;
            // Three outcomes. An abstract type gets a delegate that throws when it is invoked, not
            // when it is built. A type with no public parameterless constructor gets a delegate
            // that returns null. Any other type gets a constructor call, plus bindings for the
            // properties chosen below.
            if (type.IsAbstract) {
                // The block ends in a null constant so its type is object and it fits
                // Func<object>, even though the throw always runs first.
                ConstructorInfo exceptionCtor = typeof(Exception).GetConstructor(new[] { typeof(string) });
                lambda = Expression.Lambda<Func<object>>(Expression.Block(
                    Expression.Throw(Expression.New(exceptionCtor, Expression.Constant("Cannot instantiate an abstract class: " + type.Name))),
                    Expression.Constant(null)));
            } else if (type.GetConstructor(new Type[] { }) == null) {
                //无无参构造函数，返回null
                lambda = Expression.Lambda<Func<object>>(Expression.Constant(null));
            } else {
                // Built inside the lambda, so every call of the compiled delegate makes a new
                // object, and the bound collections are new for each object too.
                NewExpression newCtor = Expression.New(type);
                // Settable properties with a DefaultValueAttribute, List<>, Dictionary<,> or array
                // type start filled in, so a new instance has empty collections instead of null.
                // Expression.Bind needs a settable property, so a get-only one keeps what the
                // constructor gave it. The query is lazy and is enumerated again by Any and
                // MemberInit.
                IEnumerable<MemberBinding> bindings = type.GetProperties().Where(p => p.CanWrite && (
                        Attribute.IsDefined(p, typeof(DefaultValueAttribute))
                        || p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(List<>)
                        || p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(Dictionary<,>)
                        || p.PropertyType.IsArray)
                 ).Select(p =>
                    Expression.Bind(p, BuildDefaultValueConstantExpression(p))
                );

                // MemberInit is used only when at least one property qualifies. Otherwise the
                // plain constructor call is the body.
                Expression newExp;
                if (bindings.Any()) {
                    newExp = Expression.MemberInit(newCtor, bindings);
                }
                else {
                    newExp = newCtor;
                }
                lambda = Expression.Lambda<Func<object>>(newExp);
            }

            // A new delegate is compiled on every call of this method. Nothing in this class keeps
            // the result.
            return lambda.Compile();
        }

        /// <summary>
        /// 创建属性默认值常量表达式
        /// </summary>
        public static Expression BuildDefaultValueConstantExpression(PropertyInfo propertyInfo) {
            // 存在DefaultValueAttribute
            var defaultValueAttribute = (DefaultValueAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(DefaultValueAttribute));
            // The attribute's value is converted to the property type so the constant has exactly
            // that type. For example, DefaultValue(10) on a long property becomes 10L, which
            // Expression.Bind and Expression.NotEqual accept without a type mismatch.
            if (defaultValueAttribute != null) {
                return Expression.Constant(Convert.ChangeType(defaultValueAttribute.Value, propertyInfo.PropertyType), propertyInfo.PropertyType);
            }
            // 泛型集合、数组
            if (propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(List<>)
                 || propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Dictionary<,>)
               ) {
                // Uses the parameterless constructor of the closed List<> or Dictionary<,> type,
                // so each evaluation gives a new empty collection.
                return Expression.New(propertyInfo.PropertyType);
            }
            if (propertyInfo.PropertyType.IsArray) {
                // NewArrayInit with no elements makes an empty array of the element type. For
                // example, an int[] property gets new int[0].
                return Expression.NewArrayInit(propertyInfo.PropertyType.GetElementType());
            }
            // 引用类型默认为null
            if (propertyInfo.PropertyType.IsClass) {
                // This null constant is typed object. Strings also reach this line, so null is a
                // string property's default here.
                return Expression.Constant(null);
            }
            // 枚举类型，默认为0，符合枚举定义的赋值
            if (propertyInfo.PropertyType.IsEnum) {
                // Enum.ToObject boxes zero as the enum type itself, so the constant's type is the
                // enum even when no member is defined as 0.
                return Expression.Constant(Enum.ToObject(propertyInfo.PropertyType, 0));
            }
            // 非枚举数值类型返回0，布尔返回false，DateTime返回最小值
            switch (Type.GetTypeCode(propertyInfo.PropertyType)) {
            // Decimal and Char are not listed. Decimal is not primitive, so it reaches the struct
            // branch below.
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
                // Converts the int 0 to the target type, for example (ushort)0 or 0.0f, so the
                // constant's type matches the property.
                return Expression.Constant(Convert.ChangeType(0, propertyInfo.PropertyType), propertyInfo.PropertyType);
            case TypeCode.Boolean:
                return Expression.Constant(false);
            case TypeCode.DateTime:
                // Typed DateTime, since DateTime.MinValue is a DateTime.
                return Expression.Constant(DateTime.MinValue);
            default:
                break;
            }

            // 结构体，不含基本类型，执行无参数构造
            if (propertyInfo.PropertyType.IsValueType && !propertyInfo.PropertyType.IsPrimitive) {
                // A New expression for a value type without a parameterless constructor yields the
                // zero-initialised default of that struct.
                return Expression.New(propertyInfo.PropertyType);
            }
            // Types that match nothing above, such as char, get null instead of an expression.
            return null;
        }

        /// <summary>
        /// 创建反序列化委托
        /// </summary>
        /// <param name="type">对象类型</param>
        public static Func<JsonReader, object, string, bool> BuildReadFunctor(Type type) {
            // Holds the untyped target cast once to its real type, so each field or property
            // assignment in the switch is strongly typed.
            var var_obj = Expression.Variable(type, "obj");
            var parm_jsonReader = Expression.Parameter(typeof(JsonReader), "jsonReader");
            var parm_value = Expression.Parameter(typeof(object), "value");
            var parm_memberName = Expression.Parameter(typeof(string), "memberName");
            // One case per member name. Every case body assigns the read value and ends in true,
            // so all cases and the default share the bool type that Expression.Switch needs.
            var switchCases = new List<SwitchCase>();
            // Public fields but readonly ones are matched by their plain name. JsonIgnore and
            // JsonProperty are not checked for them.
            foreach (var memberInfo in type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsInitOnly)) {
                // The reader expression is built now, once per member type. An unsupported member
                // type throws here while the delegate is being built, not while JSON is being
                // read.
                var readValueExpression = BuildReadValueExpression(memberInfo.FieldType, parm_jsonReader);
                var memberName = memberInfo.Name;
                switchCases.Add(Expression.SwitchCase(
                    Expression.Block(
                        // 读取Json值
                        Expression.Assign(Expression.Field(var_obj, memberInfo), readValueExpression),
                        Expression.Constant(true)
                    ),
                    Expression.Constant(memberName)));
            }
            // Properties need a setter and no JsonIgnore. Unlike fields, they are matched by the
            // JsonProperty name when one is given.
            foreach (var memberInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && !Attribute.IsDefined(p, typeof(JsonIgnoreAttribute)))) {
                var readValueExpression = BuildReadValueExpression(memberInfo.PropertyType, parm_jsonReader);
                string memberName;
                if (Attribute.IsDefined(memberInfo, typeof(JsonPropertyAttribute))) {
                    memberName = ((JsonPropertyAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(JsonPropertyAttribute))).PropertyName;
                }
                else {
                    memberName = memberInfo.Name;
                }
                switchCases.Add(Expression.SwitchCase(
                        Expression.Block(
                            // 读取Json值
                            Expression.Assign(Expression.Property(var_obj, memberInfo), readValueExpression),
                            Expression.Constant(true)
                        ),
                        Expression.Constant(memberName)));
            }
            // A name that matches no case is passed to SkipProperty together with the type's name.
            // Its result becomes the delegate's result.
            Expression defaultBody = Expression.Call(parm_jsonReader, typeof(JsonReader).GetMethod("SkipProperty"), Expression.Constant(type.Name), parm_memberName, Expression.Constant(false));
            Expression body;
            // With no readable members, the body is only the skip call and the value argument is
            // never cast.
            if (switchCases.Count > 0) {
                body = Expression.Block(new[] { var_obj },
                   //类型转换
                   Expression.Assign(var_obj, Expression.Convert(parm_value, type)),
                    //按成员名读取
                    Expression.Switch(
                    parm_memberName,
                    defaultBody,
                    switchCases.ToArray()));
            } else {
                body = defaultBody;
            }
            // Parameter order is reader, target object, JSON member name. The target is filled in
            // place, one member per call.
            var lambda = Expression.Lambda<Func<JsonReader, object, string, bool>>(body, new[] { parm_jsonReader, parm_value, parm_memberName });
            return lambda.Compile();
        }

        /// <summary>
        /// 创建读取值表达式
        /// </summary>
        public static Expression BuildReadValueExpression(Type contractType, ParameterExpression jsonReader) {
            Expression body;
            // An enum over another type than int reads its underlying number and converts it.
            if (contractType.IsEnum && Type.GetTypeCode(contractType) != TypeCode.Int32) {
                // An enum whose underlying type is not int is read as that underlying number and
                // converted. For example, an enum over byte becomes ReadByte followed by a cast.
                // An enum over short reaches the default branch, whose checks it all fails, and
                // throws as unsupported.
                return Expression.Convert(BuildReadValueExpression(Enum.GetUnderlyingType(contractType), jsonReader), contractType);
            }
            // Type.GetTypeCode gives an enum its underlying type's code, so an int-based enum
            // lands in the Int32 case. Reader methods are found with GetMethod by name alone,
            // which needs exactly one method of that name on JsonReader.
            switch (Type.GetTypeCode(contractType)) {
            case TypeCode.Int32:
                if (contractType.IsEnum) {
                    body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadEnum").MakeGenericMethod(contractType));
                }
                else {
                    body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadInt32"));
                }
                break;
            case TypeCode.UInt32:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadUInt32"));
                break;
            case TypeCode.Int64:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadInt64"));
                break;
            case TypeCode.UInt64:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadUInt64"));
                break;
            case TypeCode.Single:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadFloat"));
                break;
            case TypeCode.Double:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadDouble"));
                break;
            // String is caught by its TypeCode here, so strings never reach the IsClass branch and
            // ReadObject.
            case TypeCode.String:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadString"));
                break;
            case TypeCode.Byte:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadByte"));
                break;
            case TypeCode.Boolean:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadBoolean"));
                break;
            case TypeCode.DateTime:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadDateTime"));
                break;
            default:
                // The element reader is compiled into its own Func<JsonReader, T> and embedded as
                // a constant for ReadArray<T>. The given jsonReader parameter is reused as that
                // inner lambda's parameter. For int[][], ReadArray<int[]> gets a delegate that
                // calls ReadArray<int> with a delegate that calls ReadInt32.
                if (contractType.IsArray) {
                    var elementType = contractType.GetElementType();
                    var readValueExpression = BuildReadValueExpression(elementType, jsonReader);
                    var funcType = typeof(Func<,>).MakeGenericType(typeof(JsonReader), elementType);
                    body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadArray").MakeGenericMethod(elementType), Expression.Constant(Expression.Lambda(funcType, readValueExpression, jsonReader).Compile()));
                }
                else if (contractType.IsGenericType && contractType.GetGenericTypeDefinition() == typeof(List<>)) {
                    // Same scheme as arrays, through ReadList<T>.
                    var elementType = contractType.GetGenericArguments()[0];
                    var readValueExpression = BuildReadValueExpression(elementType, jsonReader);
                    var funcType = typeof(Func<,>).MakeGenericType(typeof(JsonReader), elementType);
                    body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadList").MakeGenericMethod(elementType), Expression.Constant(Expression.Lambda(funcType, readValueExpression, jsonReader).Compile()));
                }
                else if (contractType.IsGenericType && contractType.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
                    // Two compiled delegates, one for keys and one for values. Keys go through
                    // BuildReadKeyExpression, which accepts fewer types than values do.
                    var pair = contractType.GetGenericArguments();
                    var keyType = pair[0];
                    var valueType = pair[1];
                    var keyFuncType = typeof(Func<,>).MakeGenericType(typeof(JsonReader), keyType);
                    var valueFuncType = typeof(Func<,>).MakeGenericType(typeof(JsonReader), valueType);
                    var readKeyExpression = BuildReadKeyExpression(keyType, jsonReader);
                    var readValueExpression = BuildReadValueExpression(valueType, jsonReader);
                    body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadDictionary").MakeGenericMethod(keyType, valueType),
                        Expression.Constant(Expression.Lambda(keyFuncType, readKeyExpression, jsonReader).Compile()),
                        Expression.Constant(Expression.Lambda(valueFuncType, readValueExpression, jsonReader).Compile())
                        );
                }
                else if (contractType.IsGenericType && contractType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
                    // Reads the underlying value and wraps it with Nullable<T>'s implicit
                    // conversion from T. For int?, this means ReadInt32 followed by
                    // op_Implicit(int).
                    var contractTypeArgument = contractType.GetGenericArguments()[0];
                    var readValueExpression = BuildReadValueExpression(contractTypeArgument, jsonReader);
                    var methodInfo = contractType.GetMethod("op_Implicit", new Type[] { contractTypeArgument });
                    body = Expression.Call(methodInfo, readValueExpression);
                }
                else if (contractType.IsClass) {
                    // Classes are not expanded here. A single ReadObject<T> call is emitted, so a
                    // class containing its own type does not make this recursion loop. Single
                    // requires exactly one generic method named ReadObject.
                    body = Expression.Call(jsonReader, typeof(JsonReader).GetMethods().Where(m => m.IsGenericMethod && m.Name == "ReadObject").Single().MakeGenericMethod(contractType));
                }
                else if (contractType == typeof(Color)) {
                    // Color is a struct, so it gets past the IsClass check and has its own reader
                    // call.
                    body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadColor"));
                }
                else {
                    // Anything else, such as decimal, short, char or another struct, fails while
                    // the delegate is being built.
                    throw new Exception(string.Format("type not supported: {0}", contractType));
                }
                break;
            }
            return body;
        }

        /// <summary>
        /// 创建读取键表达式
        /// </summary>
        public static Expression BuildReadKeyExpression(Type contractType, ParameterExpression jsonReader) {
            Expression body;
            // Only int, an int-based enum, long and string are allowed as dictionary keys. String
            // keys use the same ReadString as string values. Any other key type, uint included,
            // throws while building.
            switch (Type.GetTypeCode(contractType)) {
            case TypeCode.Int32:
                if (contractType.IsEnum) {
                    body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadEnumDictionaryKey").MakeGenericMethod(contractType));
                }
                else {
                    body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadInt32DictionaryKey"));
                }
                break;
            case TypeCode.Int64:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadInt64DictionaryKey"));
                break;
            case TypeCode.String:
                body = Expression.Call(jsonReader, typeof(JsonReader).GetMethod("ReadString"));
                break;
            default:
                throw new Exception(string.Format("type not supported: {0}", contractType));
            }
            return body;
        }

        /// <summary>
        /// 创建序列化委托
        /// </summary>
        /// <param name="type">对象类型</param>
        public static Func<JsonWriter, object, bool> BuildWriteFunctor(Type type) {
            // Same shape as the read side: a typed local that is filled from the untyped argument
            // once, at the top of the block.
            var var_obj = Expression.Variable(type, "obj");
            var parm_value = Expression.Parameter(typeof(object), "value");
            var parm_jsonWriter = Expression.Parameter(typeof(JsonWriter), "jsonWriter");
            var list = new List<Expression>();
            // A new instance shows the values that reading starts from
            object newInstance = type.IsAbstract ? null : BuildNewInstanceFunctor(type)();

            // The sample instance built just above gives the baseline values that decide which
            // properties are left out. It is made once, while building, so its constructor runs at
            // that point. It is null for abstract types and for types without a public
            // parameterless constructor.
            list.Add(Expression.Assign(var_obj, Expression.Convert(parm_value, type)));
            // Every public instance field is written, readonly ones included, always under its
            // plain name and with no default check. The reader skips readonly fields, so their
            // values are written but not read back.
            foreach (var memberInfo in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                list.Add(Expression.Call(parm_jsonWriter, typeof(JsonWriter).GetMethod("WriteMember"), Expression.Constant(memberInfo.Name)));
                list.Add(BuildWriteValueExpression(memberInfo.FieldType, parm_jsonWriter, Expression.Field(var_obj, memberInfo)));
            }
            // Readable, not JsonIgnore, and not declared in the core library's module, so
            // properties inherited from base types there are left out. Unlike the reader, no
            // setter is needed, so get-only properties are written too.
            foreach (var memberInfo
                in
                type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && !Attribute.IsDefined(p, typeof(JsonIgnoreAttribute)) && p.DeclaringType.Module.ScopeName != RuntimeLibraryScopeName)) {
                string memberName;
                if (Attribute.IsDefined(memberInfo, typeof(JsonPropertyAttribute))) {
                    memberName = ((JsonPropertyAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(JsonPropertyAttribute))).PropertyName;
                }
                else {
                    memberName = memberInfo.Name;
                }
                var memberExpression = Expression.Call(parm_jsonWriter, typeof(JsonWriter).GetMethod("WriteMember"), Expression.Constant(memberName));
                var writeValueExpression = BuildWriteValueExpression(memberInfo.PropertyType, parm_jsonWriter, Expression.Property(var_obj, memberInfo));
                // Lists and dictionaries are written only when they are non-null and have Count
                // not equal to 0. A null and an empty collection are both left out, and
                // BuildNewInstanceFunctor gives a settable one a new empty collection again on
                // reading.
                if (memberInfo.PropertyType.IsGenericType && (
                    memberInfo.PropertyType.GetGenericTypeDefinition() == typeof(List<>) ||
                    memberInfo.PropertyType.GetGenericTypeDefinition() == typeof(Dictionary<,>))) {
                    list.Add(Expression.IfThen(
                        Expression.AndAlso(Expression.NotEqual(Expression.Property(var_obj, memberInfo), Expression.Constant(null)), Expression.NotEqual(Expression.Property(Expression.Property(var_obj, memberInfo), "Count"), Expression.Constant(0))),
                        Expression.Block(memberExpression, writeValueExpression)
                        ));
                }
                else if (memberInfo.PropertyType.IsArray) {
                    // Arrays follow the same rule through Length. A zero-length or null array is
                    // not written.
                    list.Add(Expression.IfThen(
                        Expression.AndAlso(Expression.NotEqual(Expression.Property(var_obj, memberInfo), Expression.Constant(null)), Expression.NotEqual(Expression.Property(Expression.Property(var_obj, memberInfo), "Length"), Expression.Constant(0))),
                        Expression.Block(memberExpression, writeValueExpression)
                        ));
                }
                else if (memberInfo.PropertyType.IsGenericType && memberInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
                    // A nullable property without a value is left out entirely, so the WriteNull
                    // branch of BuildWriteValueExpression is not reached for it here.
                    list.Add(Expression.IfThen(
                        Expression.Property(Expression.Property(var_obj, memberInfo), "HasValue"),
                        Expression.Block(memberExpression, writeValueExpression)
                        ));
                }
                else {
                    // Any other property is written only when it differs from the value a new
                    // instance holds, or BuildDefaultValueConstantExpression gives where there is
                    // none. For example, an int marked DefaultValue(10) or set to 10 by the
                    // constructor that holds 10 is left out, and BuildNewInstanceFunctor restores
                    // the 10 on reading.
                    var defaultValue = newInstance != null && memberInfo.CanWrite
                        ? Expression.Constant(memberInfo.GetValue(newInstance), memberInfo.PropertyType)
                        : BuildDefaultValueConstantExpression(memberInfo);
                    // NotEqual uses the type's own inequality operator where one exists. A string
                    // constant taken from the sample instance is compared by content. A
                    // class-typed property with no operator is compared by reference against the
                    // sample's object, so any other instance is written.
                    list.Add(Expression.IfThen(
                        Expression.NotEqual(Expression.Property(var_obj, memberInfo), defaultValue),
                        Expression.Block(memberExpression, writeValueExpression)));
                }
            }
            // The final true gives the block the bool type that Func<JsonWriter, object, bool>
            // returns.
            list.Add(Expression.Constant(true));
            var body = Expression.Block(new[] { var_obj }, list);
            var lambda = Expression.Lambda<Func<JsonWriter, object, bool>>(body, new[] { parm_jsonWriter, parm_value });
            return lambda.Compile();
        }

        /// <summary>
        /// 创建序列化值表达式
        /// </summary>
        public static Expression BuildWriteValueExpression(Type contractType, ParameterExpression jsonWriter, Expression value) {
            Expression body;
            // Mirrors the read side. A non-int enum is cast to its underlying type and written as
            // that number. For example, an enum over long is written with WriteInt64.
            if (contractType.IsEnum && Type.GetTypeCode(contractType) != TypeCode.Int32) {
                return BuildWriteValueExpression(Enum.GetUnderlyingType(contractType), jsonWriter, Expression.Convert(value, Enum.GetUnderlyingType(contractType)));
            }
            switch (Type.GetTypeCode(contractType)) {
            // As on the read side, an int-based enum lands here through its TypeCode, and writer
            // methods are found by name alone.
            case TypeCode.Int32:
                if (contractType.IsEnum) {
                    body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteEnum").MakeGenericMethod(contractType), value);
                }
                else {
                    body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteInt32"), value);
                }
                break;
            case TypeCode.UInt32:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteUInt32"), value);
                break;
            case TypeCode.Int64:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteInt64"), value);
                break;
            case TypeCode.UInt64:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteUInt64"), value);
                break;
            case TypeCode.Single:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteFloat"), value);
                break;
            case TypeCode.Double:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteDouble"), value);
                break;
            case TypeCode.String:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteString"), value);
                break;
            case TypeCode.Byte:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteByte"), value);
                break;
            case TypeCode.Boolean:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteBoolean"), value);
                break;
            case TypeCode.DateTime:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteDateTime"), value);
                break;
            default:
                // Arrays and lists share WriteEnumerable<T>. The element writer is compiled into
                // its own Action<JsonWriter, T> with fresh jw and v parameters and passed as a
                // constant.
                if (contractType.IsArray || (contractType.IsGenericType && contractType.GetGenericTypeDefinition() == typeof(List<>))) {
                    var elementType = contractType.IsArray ? contractType.GetElementType() : contractType.GetGenericArguments()[0];
                    // 构建序列化方法
                    var jw = Expression.Parameter(typeof(JsonWriter), "jw");
                    var v = Expression.Parameter(elementType, "v");
                    var serializeExp = BuildWriteValueExpression(elementType, jw, v);
                    var funcType = typeof(Action<,>).MakeGenericType(typeof(JsonWriter), elementType);
                    body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteEnumerable").MakeGenericMethod(elementType), value, Expression.Constant(Expression.Lambda(funcType, serializeExp, jw, v).Compile()));
                }
                else if (contractType.IsGenericType && contractType.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
                    var pair = contractType.GetGenericArguments();
                    var keyType = pair[0];
                    var valueType = pair[1];
                    var keyFuncType = typeof(Action<,>).MakeGenericType(typeof(JsonWriter), keyType);
                    var valueFuncType = typeof(Action<,>).MakeGenericType(typeof(JsonWriter), valueType);
                    var jw = Expression.Parameter(typeof(JsonWriter), "jw");
                    var k = Expression.Parameter(keyType, "k");
                    var v = Expression.Parameter(valueType, "v");
                    // Keys use BuildWriteKeyExpression, which accepts the same four kinds of key
                    // as BuildReadKeyExpression. A dictionary with any other key type cannot be
                    // built.
                    var serializeKeyExp = BuildWriteKeyExpression(keyType, jw, k);
                    var serializeValueExp = BuildWriteValueExpression(valueType, jw, v);
                    body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteDictionary").MakeGenericMethod(keyType, valueType), value, Expression.Constant(Expression.Lambda(keyFuncType, serializeKeyExp, jw, k).Compile()), Expression.Constant(Expression.Lambda(valueFuncType, serializeValueExp, jw, v).Compile()));
                }
                else if (contractType.IsGenericType && contractType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
                    var contractTypeArgument = contractType.GetGenericArguments()[0];
                    // Writes Value when HasValue is true and an explicit null otherwise. This path
                    // is reached for nullable elements, dictionary values and whole values,
                    // because nullable properties without a value are already left out by
                    // BuildWriteFunctor.
                    body = Expression.IfThenElse(
                        Expression.Property(value, "HasValue"),
                        BuildWriteValueExpression(contractTypeArgument, jsonWriter, Expression.Property(value, "Value")),
                        Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteNull"))
                        );
                }
                else if (contractType.IsClass) {
                    // Classes are written through a single generic WriteObject<T> and are not
                    // expanded here. Strings never get here because TypeCode.String catches them
                    // first.
                    body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethods().Where(m => m.IsGenericMethod && m.Name == "WriteObject").Single().MakeGenericMethod(contractType), value);
                }
                else if (contractType == typeof(Color)) {
                    body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteColor"), value);
                }
                else {
                    throw new Exception(string.Format("type not supported: {0}", contractType));
                }
                break;
            }
            return body;
        }

        /// <summary>
        /// 创建序列化键表达式
        /// </summary>
        public static Expression BuildWriteKeyExpression(Type contractType, ParameterExpression jsonWriter, Expression value) {
            Expression body;
            // Same key set as BuildReadKeyExpression, so a key type that can be written can also
            // be read.
            switch (Type.GetTypeCode(contractType)) {
            case TypeCode.Int32:
                if (contractType.IsEnum) {
                    body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteEnumDictionaryKey").MakeGenericMethod(contractType), value);
                }
                else {
                    body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteInt32DictionaryKey"), value);
                }
                break;
            case TypeCode.Int64:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteInt64DictionaryKey"), value);
                break;
            case TypeCode.String:
                body = Expression.Call(jsonWriter, typeof(JsonWriter).GetMethod("WriteString"), value);
                break;
            default:
                throw new Exception(string.Format("type not supported: {0}", contractType));
            }
            return body;
        }

        /// <summary>
        /// 创建序列化委托
        /// </summary>
        /// <param name="contractType">序列化类型</param>
        public static Action<Stream, object> BuildSerializeFunctor(Type contractType) {
            var parm_stream = Expression.Parameter(typeof(Stream), "stream");
            var parm_contract = Expression.Parameter(typeof(object), "contract");
            var var_writer = Expression.Variable(typeof(JsonWriter), "jsonWriter");
            var funcScopeVars = new[] { var_writer };

            // Each call makes a new JsonWriter over the given stream and writes the value
            // according to contractType. The cast from object throws at call time if the argument
            // has another type.
            var lambda = Expression.Lambda<Action<Stream, object>>(
                Expression.Block(
                    funcScopeVars,
                    Expression.Assign(var_writer, Expression.New(typeof(JsonWriter).GetConstructor(new[] { typeof(Stream) }), parm_stream)),
                    BuildWriteValueExpression(contractType, var_writer, Expression.Convert(parm_contract, contractType))
                ),
                parm_stream,
                parm_contract
            );
            return lambda.Compile();
        }


        /// <summary>
        /// 创建序列化委托
        /// </summary>
        /// <param name="methodInfo">方法信息</param>
        public static Action<Stream, object[]> BuildSerializeFunctor(MethodInfo methodInfo) {
            var parm_stream = Expression.Parameter(typeof(Stream), "stream");
            var parm_methodArguments = Expression.Parameter(typeof(object[]), "methodArguments");
            var var_writer = Expression.Variable(typeof(JsonWriter), "jsonWriter");
            var list = new List<Expression>();
            // Writes the arguments as one JSON object keyed by parameter name, in parameter order,
            // with no default check. For a method (int id, string name) and arguments {5, "a"},
            // the calls are WriteBeginObject, WriteMember("id"), WriteInt32(5),
            // WriteMember("name"), WriteString("a") and WriteEndObject.
            list.Add(Expression.Assign(var_writer, Expression.New(typeof(JsonWriter).GetConstructor(new[] { typeof(Stream) }), parm_stream)));
            list.Add(Expression.Call(var_writer, typeof(JsonWriter).GetMethod("WriteBeginObject")));
            var argArray = methodInfo.GetParameters();
            for (int i = 0; i < argArray.Length; i++) {
                var arg = argArray[i];
                list.Add(Expression.Call(var_writer, typeof(JsonWriter).GetMethod("WriteMember"), Expression.Constant(arg.Name)));
                // Argument i must sit at index i of the array and be castable to parameter i's
                // type. Otherwise the index or cast fails when the delegate runs.
                list.Add(BuildWriteValueExpression(arg.ParameterType, var_writer, Expression.Convert(Expression.ArrayIndex(parm_methodArguments, Expression.Constant(i)), arg.ParameterType)));
            }
            list.Add(Expression.Call(var_writer, typeof(JsonWriter).GetMethod("WriteEndObject")));
            // Gives the block a bool value, which the Action delegate discards.
            list.Add(Expression.Constant(true));

            var body = Expression.Block(
                new[] { var_writer },
                 list
                );
            var lambda = Expression.Lambda<Action<Stream, object[]>>(body, parm_stream, parm_methodArguments);
            return lambda.Compile();
        }


        /// <summary>
        /// 创建反序列化表达式
        /// </summary>
        /// <param name="contractType">序列化类型</param>
        public static Func<Stream, object> BuildDeserializeFunctor(Type contractType) {
            var parm_stream = Expression.Parameter(typeof(Stream), "stream");
            var var_reader = Expression.Variable(typeof(JsonReader), "jsonReader");
            var funcScopeVars = new[] { var_reader };

            // Each call makes a new JsonReader over the stream and reads one value of
            // contractType. A class result is already an object. A value type is boxed by an
            // explicit Convert, because the lambda's body has to be object-typed.
            var lambda = Expression.Lambda<Func<Stream, object>>(
                Expression.Block(
                    funcScopeVars,
                    Expression.Assign(var_reader, Expression.New(typeof(JsonReader).GetConstructor(new[] { typeof(Stream) }), parm_stream)),
                    contractType.IsClass ? BuildReadValueExpression(contractType, var_reader) : Expression.Convert(BuildReadValueExpression(contractType, var_reader), typeof(object))
                ),
                parm_stream
            );
            return lambda.Compile();
        }
        public static object Dictionary { get; set; }
    }
}
