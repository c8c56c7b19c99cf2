#:project ../src/WinampX.csproj
using System.Reflection;

//// Calls the member named by the first argument with the int arguments that follow, by late binding,
// as a COM client does, and prints what it returns: dotnet run example/Example.cs -- SetVolume 128
object player = new WinampX.WinampControl();
object[] values = args.Skip(1).Select(a => (object) int.Parse(a)).ToArray();
Console.WriteLine(typeof(WinampX.WinampControl).InvokeMember(args[0], BindingFlags.InvokeMethod, null, player, values));
