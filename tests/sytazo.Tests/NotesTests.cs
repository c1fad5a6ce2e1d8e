/*
 * Checks that copying notes into names acts only on elements of the listed object types, here
 * Notes and Constraints, and leaves the class alone. With the flag true, each name is built from
 * the element's notes, with markup, entities and the line break taken out and the length cut to
 * the limit passed in. With the flag false, those names are emptied instead.
 */
using System.Collections.Generic;
using System.Threading;
using EA;
using sytazo.app;
using sytazo.common;
using Xunit;

namespace sytazo.Tests
{
    public class NotesTests
    {
        [Fact]
        public void NotesAndConstraintsAreNamedAfterTheirPlainNotesThenCleared()
        {
            using (var model = new TestModel())
            {
                Package pkg = model.AddPackage(model.Root, "Notes");
                Element note = model.AddElement(pkg, "", "Note");
                note.Notes = "<b>Check</b> the &quot;pump&quot;\r\nit's ok";
                note.Update();
                Element constraint = model.AddElement(pkg, "old", "Constraint");
                constraint.Notes = new string('x', 300);
                constraint.Update();
                Element empty = model.AddElement(pkg, "stale", "Note");
                Element cls = model.AddElement(pkg, "Pump");
                cls.Notes = "a class note";
                cls.Update();
                var types = new List<EA_ObjectType_BrowserNotVisible> { EA_ObjectType_BrowserNotVisible.Note, EA_ObjectType_BrowserNotVisible.Constraint };
                var repository = new SytaZoRepository();

                // Three elements match the two types, including the note with no notes; the class
                // is not counted.
                Assert.Equal(3, repository.CountNotesElements(model.Repo, types));
                // The tags, the quot entities, the CR LF pair and the apostrophe are all dropped,
                // and no space is put where the line break was.
                Assert.Equal(3, repository.CopyElementsNotesToName(model.Repo, types, 250, true, CancellationToken.None));
                Assert.Equal("Check the \"pump\"its ok", model.Repo.GetElementByID(note.ElementID).Name);
                // 300 characters of notes are cut to the 250 limit passed in.
                Assert.Equal(new string('x', 250), model.Repo.GetElementByID(constraint.ElementID).Name);
                // An element with no notes ends with an empty name rather than keeping its old
                // one.
                Assert.Equal("", model.Repo.GetElementByID(empty.ElementID).Name);
                Assert.Equal("Pump", model.Repo.GetElementByID(cls.ElementID).Name);

                // With the flag false the call returns 0, yet it still empties the names of both
                // matching elements, while the class keeps Pump.
                Assert.Equal(0, repository.CopyElementsNotesToName(model.Repo, types, 250, false, CancellationToken.None));
                Assert.Equal("", model.Repo.GetElementByID(note.ElementID).Name);
                Assert.Equal("", model.Repo.GetElementByID(constraint.ElementID).Name);
                Assert.Equal("Pump", model.Repo.GetElementByID(cls.ElementID).Name);
            }
        }
    }
}
