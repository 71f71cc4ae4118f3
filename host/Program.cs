// Stands in for the phone's start (GALNOREL's Android and iOS projects): starts the app and reads
// the user's commands from standard input, printing the screen after each.
// Usage: dotnet run --project host -- [--platform Android|iOS] [--service http://127.0.0.1:5080]
using GALNOREL.Host;

string platform = "Android";
string service = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--platform")
        platform = args[i + 1];
    else if (args[i] == "--service")
        service = args[i + 1];
}

var phone = new Phone();
phone.Start(platform, service);
Console.WriteLine(phone.Screen());

string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim() != "")
        Console.WriteLine(phone.Do(line));
}
phone.Stop();
