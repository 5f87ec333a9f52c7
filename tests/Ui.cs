/*
 * Runs each test body on one background STA thread fed through a blocking queue, inside a fresh
 * copy of stubs/game, with the current directory set to its Tools folder. While the body runs, a
 * 50 ms WinForms timer on that thread records each open modal box's title and text in Messages and
 * closes it with the next queued answer, or OK. Afterwards open forms are disposed, the folder is
 * deleted and any failure is rethrown on the test's own thread. Test parallelization is off for
 * the assembly because the current directory, environment variables and served folders are shared
 * by the whole process.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MQELDiagnostics.Tests
{
  /// <summary>
  /// A scratch copy of the stand-in game folder, run from its Tools folder on the tests' UI thread,
  /// with the message boxes it shows recorded and answered
  /// </summary>
  internal sealed class Ui
  {
    private static readonly string Repo = FindRepo();

    /// <summary>
    /// Unique for each instance, so no two tests share a scratch folder.
    /// </summary>
    public readonly string Game = Path.Combine(Path.GetTempPath(), "MQELDiagnosticsTest-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Messages = new List<string>();
    public readonly Queue<DialogResult> Answers = new Queue<DialogResult>();

    public string Tools
    {
      get { return Path.Combine(Game, "Tools"); }
    }

    /// <summary>
    /// Maps a backslash path onto the scratch folder; for example, ui[@"GameData\Logs\Client.log"]
    /// gives Game + "/GameData/Logs/Client.log".
    /// </summary>
    public string this[string relativePath]
    {
      get { return Path.Combine(Game, relativePath.Replace('\\', '/')); }
    }

    // Mono's WinForms hands work back to the first thread that made a control, so every test runs on this one
    private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

    static Ui()
    {
      Thread thread = new Thread(() =>
      {
        // Runs the queued actions one at a time for the life of the process; being a background
        // thread, it does not keep the process alive.
        foreach(Action action in work.GetConsumingEnumerable())
        {
          action();
        }
      });
      thread.IsBackground = true;
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
    }

    /// <summary>
    /// Runs the test body on the UI thread in a fresh copy of the game folder
    /// </summary>
    public static void Run(Action<Ui> body)
    {
      Ui ui = new Ui();
      Exception failure = null;
      // The copy and the directory change happen on the calling thread, before the body is queued.
      CopyFolder(Path.Combine(Repo, "stubs", "game"), ui.Game);
      string oldDirectory = Environment.CurrentDirectory;
      Environment.CurrentDirectory = ui.Tools;

      using(ManualResetEvent done = new ManualResetEvent(false))
      {
        work.Add(() =>
        {
          using(System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
          {
            timer.Tick += (s, e) => ui.AnswerMessageBoxes();
            timer.Start();
            try
            {
              // The exception is caught here so it does not end the UI thread, which every later
              // test needs.
              body(ui);
            }
            catch(Exception ex)
            {
              failure = ex;
            }
            // The list is copied first because disposing a form changes OpenForms.
            foreach(Form form in Application.OpenForms.Cast<Form>().ToList())
            {
              form.Dispose();
            }
          }
          done.Set();
        });
        // Blocks the test thread until the body has finished on the UI thread.
        done.WaitOne();
      }

      Environment.CurrentDirectory = oldDirectory;
      Directory.Delete(ui.Game, true);
      if(failure != null)
      {
        // The UI thread's exception is kept as the inner exception so its stack trace survives.
        throw new Exception(failure.Message, failure);
      }
    }

    public static T Control<T>(Form form, string name) where T : Control
    {
      // Searches nested controls too; Single throws when no control or several controls have the
      // name.
      return (T)form.Controls.Find(name, true).Single();
    }

    public static void Click(Form form, string name)
    {
      Control<Button>(form, name).PerformClick();
    }

    public MainWindow OpenMainWindow()
    {
      MainWindow window = new MainWindow();
      window.Show();
      // Lets the messages queued by Show be handled before the test reads the window.
      Application.DoEvents();
      return window;
    }

    /// <summary>
    /// Keeps the UI thread's messages flowing until the condition holds
    /// </summary>
    public void PumpUntil(Func<bool> condition, int seconds = 60)
    {
      Stopwatch watch = Stopwatch.StartNew();
      while(!condition())
      {
        // The timeout message lists every recorded box, showing where the flow stopped.
        Assert.True(watch.Elapsed.TotalSeconds < seconds, "Timed out; messages: " + string.Join(" | ", Messages));
        Application.DoEvents();
        Thread.Sleep(10);
      }
    }

    public bool Said(string text)
    {
      return Messages.Any(m => m.Contains(text));
    }

    private void AnswerMessageBoxes()
    {
      // Only visible modal forms without a result yet are handled, so each box is recorded and
      // answered once.
      foreach(Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && f.DialogResult == DialogResult.None).ToList())
      {
        // The body text comes from the runtime's private msgbox_text field; a form without that
        // field is recorded with empty text.
        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        Messages.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
        // Setting DialogResult closes the modal box.
        form.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : DialogResult.OK;
      }
    }

    private static void CopyFolder(string from, string to)
    {
      Directory.CreateDirectory(to);
      foreach(string file in Directory.GetFiles(from))
      {
        File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
      }
      foreach(string folder in Directory.GetDirectories(from))
      {
        CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
      }
    }

    private static string FindRepo()
    {
      string folder = AppDomain.CurrentDomain.BaseDirectory;
      // Moves up one parent per step; trimming the trailing separator first stops GetDirectoryName
      // from returning the same folder.
      while(!Directory.Exists(Path.Combine(folder, "stubs", "game")))
      {
        folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
      }
      return folder;
    }
  }
}
