/*
 * Stand-in for the parent application that starts the cloud process and reads its named pipe.
 * PipeParent.exe <pipe name>: listens on the pipe until killed and prints every package that
 * arrives, with its type tags and the payload's fields (lists item by item, nested).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace PipeParent
{
    static class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("listening on pipe " + args[0]);
            NamedPipeServerStream pipe = Listen(args[0]);
            while (true)
            {
                pipe.WaitForConnection();
                // 读这一个连接时，下一个实例已在等，连接不会丢
                NamedPipeServerStream next = Listen(args[0]);
                Print("", "package", new BinaryFormatter().Deserialize(pipe));
                pipe.Dispose();
                pipe = next;
            }
        }

        static NamedPipeServerStream Listen(string name)
        {
            return new NamedPipeServerStream(name, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        static void Print(string indent, string name, object value)
        {
            if (value is IEnumerable && !(value is string))
            {
                Console.WriteLine(indent + name + ":");
                int i = 0;
                foreach (object item in (IEnumerable)value)
                {
                    Print(indent + "  ", "[" + i++ + "]", item);
                }
                return;
            }
            string line = indent + name + ": " + (value == null ? "null" : value.GetType().Name);
            List<FieldInfo> nested = new List<FieldInfo>();
            foreach (FieldInfo field in value == null ? new FieldInfo[0] : value.GetType().GetFields())
            {
                object v = field.GetValue(value);
                if (v == null || v is string || v is Enum || v.GetType().IsPrimitive)
                {
                    line += " " + field.Name + "=" + v;
                }
                else
                {
                    nested.Add(field);
                }
            }
            Console.WriteLine(line);
            foreach (FieldInfo field in nested)
            {
                Print(indent + "  ", field.Name, field.GetValue(value));
            }
        }
    }
}
