/*
 * xUnit tests of JsonWriter and JsonReader through full round trips. Text written by JsonWriter,
 * compact and indented, must read back to equal objects, and the serialize and deserialize
 * functors from JsonSerializationCompiler must round-trip too. The small types at the top serve as
 * fixtures: enums with non-default numbers, a class whose constructor sets values, a base and
 * derived pair for "$type", and Sample with one property per supported kind. The Write and Read
 * helpers wrap a MemoryStream and UTF-8 text, so each test works on strings. The last theory lists
 * inputs the reader must reject with JsonReaderException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Util.Common.Json;
using Xunit;

namespace MQELDiagnostics.Tests
{
  public enum Shade
  {
    Dark,
    /// <summary>
    /// The value 5 makes the written number differ from the declaration index. As a dictionary key
    /// it is written by name.
    /// </summary>
    Light = 5
  }

  public enum Level : byte
  {
    Low,
    /// <summary>
    /// 200 fits because the enum is byte-based; WriteEnum writes it through Int32.
    /// </summary>
    High = 200
  }

  /// <summary>
  /// Members that the constructor sets, and ones that can't be assigned
  /// </summary>
  public class Preset
  {
    public readonly int Id = 7;

    public Preset()
    {
      Tags = new List<string>();
      Volume = 5;
    }

    /// <summary>
    /// Getter-only, so a reader can't assign it and its contents come from the constructor.
    /// </summary>
    public List<string> Tags { get; }

    public int Volume { get; set; }

    public Level Level { get; set; }
  }

  public class Animal
  {
    public string Name { get; set; }
  }

  public class Dog : Animal
  {
    public int Barks { get; set; }
  }

  public class Zoo
  {
    public Animal Star { get; set; }

    public List<Animal> Animals { get; set; }

    public Dictionary<string, Animal> Keepers { get; set; }
  }

  public class Sample
  {
    public List<int> Numbers { get; set; }
    public string[] Words { get; set; }
    public Dictionary<string, int> ByName { get; set; }
    public Dictionary<int, string> ById { get; set; }
    public Dictionary<long, bool> ByLong { get; set; }
    public Dictionary<Shade, double> ByShade { get; set; }
    public int? Maybe { get; set; }
    public Shade Shade { get; set; }
    public DateTime When { get; set; }
    public Color Tint { get; set; }
    public byte Small { get; set; }
    public float Ratio { get; set; }
    public double Tiny { get; set; }
    public double Huge { get; set; }
    public long Big { get; set; }
    public bool Flag { get; set; }
    public string Text { get; set; }
    [JsonIgnore]
    public string Skipped { get; set; }
    [JsonProperty(PropertyName = "renamed")]
    public string Named { get; set; }
  }

  public class JsonTests
  {
    private static string Write<T>(T value, bool indented)
    {
      using(MemoryStream stream = new MemoryStream())
      {
        new JsonWriter(stream, indented).WriteObject(value);
        // Decoding the bytes as UTF-8 gives clean text because the writer emits no byte-order
        // mark.
        return Encoding.UTF8.GetString(stream.ToArray());
      }
    }

    private static T Read<T>(string json) where T : class
    {
      return new JsonReader(new MemoryStream(Encoding.UTF8.GetBytes(json))).ReadObject<T>();
    }

    [Fact]
    public void ReadsNestedObjectsFromText()
    {
      // Mixed \n and \r\n whitespace, a null array item, and an unknown member whose value is an
      // array must all be read; the unknown member is skipped.
      Zoo zoo = Read<Zoo>("{ \"Star\": { \"Name\": \"Rex\" },\n \"Animals\": [ { \"Name\": \"A\" }, null, { \"Name\": \"B\", \"Unknown\": [1, 2] } ],\r\n \"Keepers\": { \"x\": { \"Name\": \"C\" } } }");

      Assert.Equal("Rex", zoo.Star.Name);
      Assert.Equal(3, zoo.Animals.Count);
      Assert.Equal("A", zoo.Animals[0].Name);
      Assert.Null(zoo.Animals[1]);
      Assert.Equal("B", zoo.Animals[2].Name);
      Assert.Equal("C", zoo.Keepers["x"].Name);
    }

    [Fact]
    public void WrittenObjectReadsBackEqual()
    {
      Sample sample = new Sample
      {
        Numbers = new List<int> { 1, -2, 300 },
        Words = new[] { "a", "b c" },
        ByName = new Dictionary<string, int> { { "one \"1\"", 1 }, { "two", 2 } },
        ById = new Dictionary<int, string> { { 7, "seven" }, { -3, "minus three" } },
        ByLong = new Dictionary<long, bool> { { 5000000000L, true } },
        ByShade = new Dictionary<Shade, double> { { Shade.Light, 2.5 }, { Shade.Dark, -0.25 } },
        Maybe = 42,
        Shade = Shade.Light,
        When = new DateTime(2013, 5, 6, 7, 8, 9, 123, DateTimeKind.Utc),
        Tint = Color.FromArgb(128, 10, 20, 30),
        Small = 200,
        Ratio = 0.1f,
        Tiny = 0.000015,
        Huge = 1e20,
        Big = -9000000000L,
        Flag = true,
        Text = "quote \" backslash \\ slash / tab \t line \r\n control \u0001 Zoë 日本",
        Skipped = "not written",
        Named = "named"
      };

      // The same checks run on both compact and indented output.
      foreach(bool indented in new[] { false, true })
      {
        string json = Write(sample, indented);
        Assert.DoesNotContain("Skipped", json);
        // Tiny (0.000015) and Huge (1e20) must appear in plain decimal form, not in exponent form.
        Assert.Contains("0.000015", json);
        Assert.Contains("100000000000000000000", json);
        Sample copy = Read<Sample>(json);

        Assert.Equal(sample.Numbers, copy.Numbers);
        Assert.Equal(sample.Words, copy.Words);
        Assert.Equal(sample.ByName, copy.ByName);
        Assert.Equal(sample.ById, copy.ById);
        Assert.Equal(sample.ByLong, copy.ByLong);
        Assert.Equal(sample.ByShade, copy.ByShade);
        Assert.Equal(42, copy.Maybe);
        Assert.Equal(Shade.Light, copy.Shade);
        Assert.Equal(sample.When, copy.When);
        // Color equality also compares names and known-colour state, so only the ARGB values are
        // compared.
        Assert.Equal(sample.Tint.ToArgb(), copy.Tint.ToArgb());
        Assert.Equal(sample.Small, copy.Small);
        Assert.Equal(sample.Ratio, copy.Ratio);
        Assert.Equal(sample.Tiny, copy.Tiny);
        Assert.Equal(sample.Huge, copy.Huge);
        Assert.Equal(sample.Big, copy.Big);
        Assert.True(copy.Flag);
        Assert.Equal(sample.Text, copy.Text);
        Assert.Null(copy.Skipped);
        Assert.Equal("named", copy.Named);
      }
    }

    [Fact]
    public void DefaultsAreLeftOutAndReadBackAsDefaults()
    {
      string json = Write(new Sample { Numbers = new List<int>(), Maybe = null }, false);

      // The empty list, the null nullable and all the default values are left out, giving an empty
      // object.
      Assert.Equal("{}", json);
      Sample copy = Read<Sample>(json);
      // Numbers has no member in the JSON yet must come back as an empty list, not null, since
      // Assert.Empty fails on null.
      Assert.Empty(copy.Numbers);
      Assert.Null(copy.Maybe);
    }

    [Fact]
    public void ValuesThatDifferFromTheConstructorsReadBack()
    {
      Preset preset = new Preset { Volume = 0, Level = Level.High };

      Preset copy = Read<Preset>(Write(preset, false));

      // Volume 0 equals the int default but differs from the constructor's 5, so the test needs 0
      // to survive the round trip.
      Assert.Equal(0, copy.Volume);
      Assert.Equal(Level.High, copy.Level);
      Assert.Empty(copy.Tags);
    }

    [Fact]
    public void ReadsADateWithANegativeOffset()
    {
      // 7200000 ms is two hours and the expected time is half an hour, so the -0130 suffix must
      // take one hour thirty off the count.
      Sample sample = Read<Sample>("{ \"When\": \"\\/Date(7200000-0130)\\/\" }");

      Assert.Equal(new DateTime(1970, 1, 1, 0, 30, 0, DateTimeKind.Utc), sample.When);
    }

    [Fact]
    public void SerializeAndDeserializeFunctorsRoundTrip()
    {
      Action<Stream, object> serialize = JsonSerializationCompiler.BuildSerializeFunctor(typeof(List<Sample>));
      Func<Stream, object> deserialize = JsonSerializationCompiler.BuildDeserializeFunctor(typeof(List<Sample>));
      MemoryStream stream = new MemoryStream();

      serialize(stream, new List<Sample> { new Sample { Text = "x", Numbers = new List<int> { 1 } }, new Sample { Flag = true } });
      // Members appear in declaration order, and unset ones are omitted.
      Assert.Equal("[{\"Numbers\":[1],\"Text\":\"x\"},{\"Flag\":true}]", Encoding.UTF8.GetString(stream.ToArray()));
      // Writing left the position at the end, so reading starts again from zero.
      stream.Position = 0;
      List<Sample> copy = (List<Sample>)deserialize(stream);

      Assert.Equal("x", copy[0].Text);
      Assert.Equal(new[] { 1 }, copy[0].Numbers);
      Assert.True(copy[1].Flag);
    }

    /// <summary>
    /// The body is empty; only the parameter names and types matter to the method functor.
    /// </summary>
    public static void Move(int steps, string to, List<double> path)
    {
    }

    [Fact]
    public void MethodSerializeFunctorWritesTheArgumentsAsOneObject()
    {
      Action<Stream, object[]> serialize = JsonSerializationCompiler.BuildSerializeFunctor(typeof(JsonTests).GetMethod("Move"));
      MemoryStream stream = new MemoryStream();

      serialize(stream, new object[] { 0, "home", new List<double> { 1.5, -2 } });

      // Arguments are written under their parameter names. steps is written as 0 even though 0 is
      // the int default, and -2.0 prints as -2.
      Assert.Equal("{\"steps\":0,\"to\":\"home\",\"path\":[1.5,-2]}", Encoding.UTF8.GetString(stream.ToArray()));
    }

    [Fact]
    public void DerivedObjectComesBackAsItsOwnTypeThroughTypeName()
    {
      Zoo zoo = new Zoo { Star = new Dog { Name = "Rex", Barks = 3 }, Animals = new List<Animal> { new Animal { Name = "Cat" }, new Dog { Name = "Fido" } } };

      string json = Write(zoo, true);
      Zoo copy = Read<Zoo>(json);

      // With indentation, "$type" is the first member of Star, two levels deep.
      Assert.StartsWith("{" + Environment.NewLine + "  \"Star\": {" + Environment.NewLine + "    \"$type\": ", json);
      Assert.Equal(3, Assert.IsType<Dog>(copy.Star).Barks);
      Assert.Equal("Rex", copy.Star.Name);
      // The plain Animal item reads back as Animal, while the Dog item reads back as Dog.
      Assert.IsType<Animal>(copy.Animals[0]);
      Assert.Equal("Fido", Assert.IsType<Dog>(copy.Animals[1]).Name);
    }

    [Theory]
    [InlineData("{ \"Text\": \"abc\"")]
    [InlineData("{ \"Flag\": yes }")]
    [InlineData("{ \"Text\": \"bad \\q escape\" }")]
    [InlineData("{ \"When\": \"2013-05-06\" }")]
    [InlineData("{ \"Tint\": \"1, 2, 3\" }")]
    [InlineData("{ \"$type\": \"No.Such.Type, Nowhere\" }")]
    [InlineData("{ \"$type\": \"MQELDiagnostics.Tests.Dog, Tests\" }")]
    [InlineData("[ 1 ]")]
    public void MalformedJsonThrowsReaderException(string json)
    {
      // The inputs are an unclosed object, a bare word as a boolean, an unknown escape, a date not
      // in \/Date()\/ form, a colour with three parts, an unresolvable type name, a type name that
      // is not a Sample, and an array where an object is expected. Each must throw this exception
      // type and no other.
      Assert.Throws<JsonReaderException>(() => Read<Sample>(json));
    }
  }
}
