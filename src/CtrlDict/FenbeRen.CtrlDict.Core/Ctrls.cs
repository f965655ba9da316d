/*
 * Defines the three kinds of control item, each with an Id, a Code and one value: a bool flag, a
 * string register or a long counter. Alongside them are the inputs that name an item by Code with
 * its new value, and the edited events that carry the item and its previous value.
 */
namespace FenbeRen.CtrlDict.Core;

public abstract class Ctrl
{
    public int Id { get; set; }
    public string Code { get; set; }
}

public class CtrlFlag : Ctrl
{
    public bool Value { get; set; }
}

public class CtrlRegister : Ctrl
{
    public string Value { get; set; }
}

public class CtrlCounter : Ctrl
{
    public long Current { get; set; }
}

public record InputEditCtrlFlag(string Code, bool Value);
public record InputEditCtrlRegister(string Code, string Value);
public record InputEditCtrlCounter(string Code, long Current);

public record Evt_CtrlFlag_Edited(CtrlFlag Ctrl, bool OldValue);
public record Evt_CtrlRegister_Edited(CtrlRegister Ctrl, string OldValue);
public record Evt_CtrlCounter_Edited(CtrlCounter Ctrl, long OldValue);
