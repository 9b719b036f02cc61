// Stand-in for MonoMod.Cil, over Harmony's CodeInstruction list.
using System.Reflection.Emit;
using HarmonyLib;

namespace MonoMod.Cil
{
    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        public List<CodeInstruction> Instrs;

        public ILContext(IEnumerable<CodeInstruction> instructions)
        {
            Instrs = instructions.ToList();
        }
    }

    public class ILCursor
    {
        ILContext context;
        public int Index;

        public ILCursor(ILContext il)
        {
            context = il;
        }

        public void GotoNext(params Func<CodeInstruction, bool>[] predicates)
        {
            var instrs = context.Instrs;
            for (int i = Index; i + predicates.Length <= instrs.Count; i++)
            {
                if (predicates.Select((predicate, j) => predicate(instrs[i + j])).All(matched => matched))
                {
                    Index = i;
                    return;
                }
            }
            throw new KeyNotFoundException("No match after " + Index);
        }

        public void Emit(Mono.Cecil.Cil.OpCode opCode, object operand = null)
        {
            // Unlike MonoMod's Emit, which keeps the Cecil opcode, this stub looks up the
            // System.Reflection.Emit opcode of the same name and passes the operand through
            // unconverted.
            var code = (OpCode)typeof(OpCodes).GetField(opCode.Code.ToString()).GetValue(null);
            context.Instrs.Insert(Index++, new CodeInstruction(code, operand));
        }

        public void EmitDelegate<T>(T callback) where T : Delegate
        {
            context.Instrs.Insert(Index++, CodeInstruction.CallClosure(callback));
        }
    }

    public static class ILPatternMatchingExt
    {
        public static bool MatchLdfld<T>(this CodeInstruction instr, string name)
        {
            return instr.LoadsField(AccessTools.Field(typeof(T), name));
        }

        public static bool MatchLdarg(this CodeInstruction instr, int index)
        {
            return instr.IsLdarg(index);
        }

        public static bool MatchStloc(this CodeInstruction instr, out int index)
        {
            index = instr.IsStloc() ? instr.LocalIndex() : 0;
            return instr.IsStloc();
        }

        public static bool MatchLdcR4(this CodeInstruction instr, float value)
        {
            return instr.Is(OpCodes.Ldc_R4, value);
        }
    }
}
