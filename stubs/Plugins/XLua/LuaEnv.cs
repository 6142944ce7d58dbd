// Stand-in for XLua: a Lua environment handed on to MoonSharp, with the CS global that reaches C# types by full name
// (calling a type constructs it), and the extension methods of [LuaCallCSharp] classes on what they extend.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Interop.RegistrationPolicies;
using MoonSharp.Interpreter.Loaders;

namespace XLua
{
    public enum GenFlag { No = 0 }
    public enum OptimizeFlag { Default = 0, PackAsTable = 1 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Property)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No) { }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property)]
    public class GCOptimizeAttribute : Attribute
    {
        public GCOptimizeAttribute(OptimizeFlag flag = OptimizeFlag.Default) { }
    }

    public class LuaEnv : IDisposable
    {
        public delegate byte[] CustomLoader(ref string filepath);

        readonly Script script;
        readonly List<CustomLoader> loaders = new List<CustomLoader>();

        static LuaEnv()
        {
            UserData.RegistrationPolicy = new XLuaTypes();
            // As in xLua, the extension methods of a [LuaCallCSharp] static class are methods of what they extend.
            string xlua = typeof(LuaEnv).Assembly.GetName().Name;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if (asm.GetReferencedAssemblies().Any(n => n.Name == xlua))
                    foreach (Type t in asm.GetTypes())
                        if (t.IsAbstract && t.IsSealed && t.IsDefined(typeof(LuaCallCSharpAttribute), false)) UserData.RegisterExtensionType(t);
        }

        public LuaEnv()
        {
            script = new Script(CoreModules.Preset_Complete);
            script.Options.ScriptLoader = new Loader(this);
            script.Globals.Set("CS", Namespace(""));
        }

        public object[] DoString(string chunk, string chunkName = "chunk")
        {
            DynValue r = script.DoString(chunk, null, chunkName);
            if (r.IsVoid()) return null;
            if (r.Type != DataType.Tuple) return new[] { r.ToObject() };
            var list = new object[r.Tuple.Length];
            for (int i = 0; i < list.Length; i++) list[i] = r.Tuple[i].ToObject();
            return list;
        }

        public void AddLoader(CustomLoader loader) { loaders.Add(loader); }

        // MoonSharp's objects are collected by the .NET collector, so there is nothing to step each frame.
        public void Tick() { }

        public void Dispose() { loaders.Clear(); }

        // CS.a.b.C: a table per namespace whose missing keys resolve to a type's static side or a deeper namespace.
        DynValue Namespace(string prefix)
        {
            var table = new Table(script);
            var meta = new Table(script);
            meta.Set("__index", DynValue.NewCallback((ctx, args) =>
            {
                string key = args[1].CastToString(), full = prefix + key;
                Type type = null;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    if ((type = asm.GetType(full, false)) != null) break;
                DynValue v = type != null ? UserData.CreateStatic(type) : Namespace(full + ".");
                table.Set(key, v);
                return v;
            }));
            table.MetaTable = meta;
            return DynValue.NewTable(table);
        }

        // Every type is registered as Lua first meets it, as an XLuaType.
        class XLuaTypes : AutomaticRegistrationPolicy, IRegistrationPolicy
        {
            IUserDataDescriptor IRegistrationPolicy.HandleRegistration(IUserDataDescriptor newDescriptor, IUserDataDescriptor oldDescriptor)
            {
                if (newDescriptor != null && newDescriptor.GetType() == typeof(StandardUserDataDescriptor)) newDescriptor = new XLuaType(newDescriptor.Type);
                return base.HandleRegistration(newDescriptor, oldDescriptor);
            }
        }

        // How Lua sees a C# type, as in xLua: calling the type constructs it (CS.a.b.C(args)), and the extension
        // methods of [LuaCallCSharp] classes are methods of what they extend (MoonSharp alone finds only the first
        // one looked up on each type).
        class XLuaType : StandardUserDataDescriptor
        {
            public XLuaType(Type type) : base(type, InteropAccessMode.Default) { }

            public override DynValue Index(Script script, object obj, DynValue index, bool isDirectIndexing)
            {
                DynValue v = base.Index(script, obj, index, isDirectIndexing);
                if (v != null || obj == null || index.Type != DataType.String) return v;
                var methods = UserData.GetExtensionMethodsByNameAndType(index.String, Type);
                return methods.Count == 0 ? null : new OverloadedMethodMemberDescriptor(index.String, Type, methods).GetValue(script, obj);
            }

            public override DynValue MetaIndex(Script script, object obj, string metaname)
            {
                if (metaname != "__call") return base.MetaIndex(script, obj, metaname);
                DynValue ctor = Index(script, null, DynValue.NewString("__new"), true);
                return DynValue.NewCallback((ctx, args) => DynValue.NewTailCallReq(ctor, args.GetArray(1)));
            }
        }

        // 'require' asks the added loaders, in order, for the module's bytes.
        class Loader : ScriptLoaderBase
        {
            readonly LuaEnv env;
            public Loader(LuaEnv env) { this.env = env; }
            public override string ResolveModuleName(string modname, Table globalContext) { return modname; }
            public override bool ScriptFileExists(string name) { return true; }
            public override object LoadFile(string file, Table globalContext)
            {
                foreach (CustomLoader loader in env.loaders)
                {
                    string path = file;
                    byte[] bytes = loader(ref path);
                    if (bytes != null) return Encoding.UTF8.GetString(bytes);
                }
                throw new ScriptRuntimeException("module '" + file + "' not found");
            }
        }
    }
}
