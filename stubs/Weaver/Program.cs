// Stand-in for one step of Unity's UNet weaver, run on Assembly-CSharp after it compiles; not Unity's weaver.
// Each store into a [SyncVar] field whose class has a Network<field> property becomes a call of that property's
// setter, so the field's hook runs as it does in the engine. Stores inside constructors and inside that setter
// stay. The instruction is changed in place, so branches and the line numbers in the symbols stay as they were.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

static class Weaver
{
	static int Main(string[] args)
	{
		string path = args[0];
		string pdb = Path.ChangeExtension(path, ".pdb");
		var reading = new ReaderParameters { ReadSymbols = true, SymbolStream = new MemoryStream(File.ReadAllBytes(pdb)) };
		using var module = ModuleDefinition.ReadModule(new MemoryStream(File.ReadAllBytes(path)), reading);
		int stores = 0;
		foreach (var type in module.GetTypes())
			foreach (var method in type.Methods.Where(m => m.HasBody && !m.IsConstructor))
				foreach (var instruction in method.Body.Instructions)
				{
					if (instruction.OpCode != OpCodes.Stfld || !(instruction.Operand is FieldDefinition field)
						|| !field.CustomAttributes.Any(a => a.AttributeType.FullName == "UnityEngine.Networking.SyncVarAttribute"))
						continue;
					var property = field.DeclaringType.Properties.FirstOrDefault(p => p.Name == "Network" + field.Name);
					if (property?.SetMethod == null || property.SetMethod == method)
						continue;
					instruction.OpCode = OpCodes.Call;
					instruction.Operand = property.SetMethod;
					stores++;
				}
		module.Write(path, new WriterParameters { WriteSymbols = true });
		Console.WriteLine("Weaver: " + stores + " SyncVar stores in " + Path.GetFileName(path) + " go through their setters");
		return 0;
	}
}
