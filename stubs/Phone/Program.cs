// Stand-in for an Android phone with the app installed: starts it and lets a person use it from the console.
using Phone;

string? api = null;
var data = Path.Combine(Path.GetTempPath(), "syverio-phone");
for (var i = 0; i + 1 < args.Length; i += 2)
{
	switch (args[i])
	{
		case "--api": api = args[i + 1]; break;
		case "--data": data = args[i + 1]; break;
		default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
	}
}

// The installed app: Android starts the classes its manifest attributes name.
using var phone = new PhoneHost(System.Reflection.Assembly.Load("SyveRio"), data, api);
phone.Handset.Event += line => Console.WriteLine($"  ({line})");
Console.WriteLine($"data: {phone.Handset.DataFolder}");
await phone.StartAsync();
Console.WriteLine(await phone.ScreenAsync());
Console.WriteLine(PhoneHost.Help);
while (Console.ReadLine() is { } line)
{
	if (line.Trim() is "quit" or "exit")
		break;
	// An empty line looks at the screen again: the app may have moved on since it was shown.
	if (line.Trim().Length == 0)
	{
		Console.WriteLine(await phone.ScreenAsync());
		continue;
	}
	try
	{
		Console.WriteLine(await phone.RunAsync(line));
	}
	catch (Exception e)
	{
		Console.WriteLine($"! {e.Message}");
	}
}
return 0;
