/*
 * Builds a tiny console exe with Reflection.Emit and saves it to disk, and runs another program's
 * entry point inside this process. Tests use the exit code to tell which exe a launcher started
 * and with which arguments.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

namespace Updater.Tests
{
    /// <summary>Writes a tiny exe whose Main returns int.Parse(args[0]) + 10 * args.Length + offset.</summary>
    static class ProbeExe
    {
        public static void Write(string directory, string name, Version version, int offset)
        {
            Directory.CreateDirectory(directory);
            var assemblyName = new AssemblyName(name) { Version = version };
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Save, directory);
            var module = assembly.DefineDynamicModule(name, name + ".exe");
            // Abstract plus sealed makes Probe a static class holding only Main.
            var type = module.DefineType("Probe", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(int), new[] { typeof(string[]) });
            var il = main.GetILGenerator();
            // The stack holds int.Parse(args[0]), then adds args.Length × 10, then adds offset;
            // for args {"7", "-c"} and offset 0 that is 7 + 20 = 27. Empty args throws on the
            // index.
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldc_I4_0);
            il.Emit(OpCodes.Ldelem_Ref);
            il.Emit(OpCodes.Call, typeof(int).GetMethod("Parse", new[] { typeof(string) }));
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldlen);
            il.Emit(OpCodes.Conv_I4);
            il.Emit(OpCodes.Ldc_I4, 10);
            il.Emit(OpCodes.Mul);
            il.Emit(OpCodes.Add);
            il.Emit(OpCodes.Ldc_I4, offset);
            il.Emit(OpCodes.Add);
            il.Emit(OpCodes.Ret);
            type.CreateType();
            assembly.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
            // The module's file name equals the saved name, so the whole assembly is written as
            // one exe in the directory given to DefineDynamicAssembly.
            assembly.Save(name + ".exe");
        }

        public static int RunMain(Type typeInProgram, params string[] args)
        {
            // Invokes in-process, passing args as the single string[] parameter; the cast needs an
            // entry point that returns int.
            return (int)typeInProgram.Assembly.EntryPoint.Invoke(null, new object[] { args });
        }
    }
}
