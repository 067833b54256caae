using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh game for each test, in its own data folder, started as the host starts it.
public abstract class Game : IDisposable
{
    protected readonly GameHost host;

    protected Game()
    {
        host = new GameHost(Directory.CreateTempSubdirectory("hairsalon2-test").FullName);
    }

    protected void Do(params string[] commands)
    {
        foreach (var c in commands) host.Execute(c);
    }

    protected bool Logged(string text) => host.Lines.Any(l => l.Contains(text));

    protected CharacterHolder Holder => GameObject.Find("SetupScene").GetComponent<CharacterHolder>();

    protected Hair Strand(string name) => Holder.hairs.First(h => h.name == name);

    public void Dispose() => Directory.Delete(host.DataFolder, true);
}
