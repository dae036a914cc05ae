// Stand-in for the Node.js host: it does edge-js's part of the call and no more. It builds the
// JavaScript object from its command line (title, description, then the files), creates
// WindowsShareData.Program by its type name, binds TriggerShareContent and awaits it.
using System;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

class Host
{
    static async Task Main(string[] args)
    {
        dynamic input = new ExpandoObject();
        input.title = args[0];
        input.description = args[1];
        input.files = args.Skip(2).ToArray<object>();

        object program = Activator.CreateInstance(Type.GetType("WindowsShareData.Program, WindowsShareData", true));
        var trigger = (Func<object, Task<object>>)Delegate.CreateDelegate(typeof(Func<object, Task<object>>), program, "TriggerShareContent");
        await trigger(input);
    }
}
