// Example host: does the CAD host's part. It calls one FleetAdaptorFunctions entry point by its name,
// with its arguments from the command line, as the host calls it: strings as ANSI sbyte*, numbers as they are,
// pointer outputs allocated here and printed after the call.
// Usage: mono FleetHost.exe ENTRYPOINT [ARG ...]     (e.g. CimphonyUpload 1 /path/to/Work1)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

internal static unsafe class Program
{
	/// <summary>
	/// An sbyte** output gets this many name slots, each a buffer of NameLength bytes, for the
	/// called function to write into.
	/// </summary>
	private const int NameCount = 256;
	private const int NameLength = 1024;

	[STAThread]
	private static int Main(string[] args)
	{
		// The lookup accepts public and non-public static methods, while the usage list below
		// shows only the non-public ones.
		MethodInfo entry = args.Length == 0 ? null : typeof(FleetAdaptorFunctions).GetMethod(args[0], BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		if (entry == null)
		{
			Console.Error.WriteLine("usage: FleetHost ENTRYPOINT [ARG ...]");
			Console.Error.WriteLine("entry points: " + string.Join(", ", typeof(FleetAdaptorFunctions).GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Select(m => m.Name)));
			return 2;
		}

		ParameterInfo[] parameters = entry.GetParameters();
		var values = new object[parameters.Length];
		var outputs = new List<KeyValuePair<ParameterInfo, IntPtr>>();
		// Arguments are used in parameter order, starting after the entry point name. Pointer
		// outputs take no argument. For parameters (sbyte*, int*, uint) and arguments NAME a 5,
		// the string gets a, the int* gets a new buffer and the uint gets 5.
		int next = 1;
		for (int i = 0; i < parameters.Length; i++)
		{
			Type type = parameters[i].ParameterType;
			if (type == typeof(sbyte*))
			{
				values[i] = Marshal.StringToHGlobalAnsi(args[next++]);
			}
			else if (type == typeof(sbyte**))
			{
				IntPtr names = Marshal.AllocHGlobal(IntPtr.Size * NameCount);
				for (int n = 0; n < NameCount; n++)
				{
					Marshal.WriteIntPtr(names, n * IntPtr.Size, Marshal.AllocHGlobal(NameLength));
				}
				values[i] = names;
				outputs.Add(new KeyValuePair<ParameterInfo, IntPtr>(parameters[i], names));
			}
			else if (type.IsPointer)
			{
				// Eight zeroed bytes fit every scalar read below, so an output the function never
				// writes prints as zero or false.
				IntPtr value = Marshal.AllocHGlobal(8);
				Marshal.WriteInt64(value, 0);
				values[i] = value;
				outputs.Add(new KeyValuePair<ParameterInfo, IntPtr>(parameters[i], value));
			}
			else
			{
				values[i] = Convert.ChangeType(args[next++], type);
			}
		}

		object result = entry.Invoke(null, values);
		if (entry.ReturnType != typeof(void))
		{
			Console.WriteLine("{0} = {1}", entry.Name, result);
		}
		// The first int* output is taken as the number of names in each sbyte** output. Without an
		// int* output, no names are printed.
		IntPtr count = outputs.Where(o => o.Key.ParameterType == typeof(int*)).Select(o => o.Value).FirstOrDefault();
		foreach (var output in outputs)
		{
			Type type = output.Key.ParameterType.GetElementType();
			if (type == typeof(sbyte*))
			{
				int num = count == IntPtr.Zero ? 0 : Marshal.ReadInt32(count);
				for (int n = 0; n < num; n++)
				{
					// Each slot is read as a null-terminated ANSI string.
					Console.WriteLine("{0}[{1}] = {2}", output.Key.Name, n, new string((sbyte*)Marshal.ReadIntPtr(output.Value, n * IntPtr.Size)));
				}
			}
			else
			{
				// Each scalar is read at the width of its element type. Types other than bool,
				// ushort and uint are read as a 32-bit int.
				object value = type == typeof(bool) ? (object)(Marshal.ReadByte(output.Value) != 0)
					: type == typeof(ushort) ? (object)(ushort)Marshal.ReadInt16(output.Value)
					: type == typeof(uint) ? (object)(uint)Marshal.ReadInt32(output.Value)
					: Marshal.ReadInt32(output.Value);
				Console.WriteLine("{0} = {1}", output.Key.Name, value);
			}
		}
		return 0;
	}
}
