// Example for the JalneDex library: calls one method of MySqlDataClass (mysql) or SqlDataClass
// (sql) with the given arguments, a string[] as a comma list, and prints what it returns.
// Usage: mono JalneDexExample.exe mysql|sql "connection string" Method [arguments...]
using System;
using System.Reflection;

class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 3 || (args[0] != "mysql" && args[0] != "sql"))
        {
            Console.WriteLine("usage: JalneDexExample mysql|sql \"connection string\" Method [arguments...]");
            return 1;
        }
        object data = args[0] == "mysql" ? (object)new JalneDex.MySqlDataClass(args[1]) : new JalneDex.SqlDataClass(args[1]);
        MethodInfo method = data.GetType().GetMethod(args[2]);
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            values[i] = type == typeof(string[]) ? (object)args[3 + i].Split(',') : Convert.ChangeType(args[3 + i], type);
        }
        Console.WriteLine(method.Invoke(data, values));
        return 0;
    }
}
