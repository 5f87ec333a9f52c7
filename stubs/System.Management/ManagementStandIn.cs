// Stand-in for System.Management (WMI), whose Mono build throws NotImplementedException.
// A query for a WMI class answers one object per line of "<class>.txt" in the program's folder,
// with the line as the object's "Name".
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
  public class SelectQuery
  {
    internal readonly string ClassName;

    public SelectQuery(string className)
    {
      ClassName = className;
    }
  }

  public class ManagementObjectSearcher
  {
    private readonly SelectQuery query;

    public ManagementObjectSearcher(SelectQuery query)
    {
      this.query = query;
    }

    public ManagementObjectCollection Get()
    {
      string[] names = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, query.ClassName + ".txt"));

      return new ManagementObjectCollection(names.Where(name => name.Trim().Length > 0).Select(name => new ManagementObject(name.Trim())));
    }
  }

  public class ManagementObjectCollection : IEnumerable
  {
    private readonly List<ManagementObject> objects;

    internal ManagementObjectCollection(IEnumerable<ManagementObject> objects)
    {
      this.objects = objects.ToList();
    }

    public IEnumerator GetEnumerator()
    {
      return objects.GetEnumerator();
    }
  }

  public class ManagementObject
  {
    private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

    internal ManagementObject(string name)
    {
      properties["Name"] = name;
    }

    public object this[string propertyName]
    {
      get { return properties[propertyName]; }
    }
  }
}
