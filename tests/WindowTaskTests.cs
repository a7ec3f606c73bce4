/*
 * Tests messageBox and dialogWindow by running the build on the test thread while a Windows Forms
 * timer acts on the window. RunWithWindow queues the steps, and each tick runs one step on the
 * most recently opened form. A tick with no open form or no steps left does nothing. Steps click
 * buttons by their text and read or set controls by name. After the build returns, the queue must
 * be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CustomNantTasks.Tests
{
    /// <summary>
    /// messageBox and dialogWindow under Mono's Windows Forms (an X display: xvfb-run). A timer made
    /// before the build ticks inside the modal window's loop and hands the open form to the next
    /// step, one step a tick.
    /// </summary>
    public class WindowTaskTests
    {
        /// <summary>
        /// Name is required, Server starts with a value, and Note is shown as a label; each field
        /// writes to its resultPropertyName.
        /// </summary>
        private const string Dialog = "<dialogWindow title=\"Deploy\">" +
                                      "<field label=\"Name\" resultPropertyName=\"name\" notEmpty=\"true\"/>" +
                                      "<field label=\"Server\" resultPropertyName=\"server\" value=\"web1\"/>" +
                                      "<field label=\"Note\" resultPropertyName=\"note\" value=\"read only\" valueType=\"label\"/>" +
                                      "</dialogWindow>";

        private static TestBuild RunWithWindow(string tasks, params Action<Form>[] steps)
        {
            var pending = new Queue<Action<Form>>(steps);
            // This timer ticks through the message loop of the thread that owns it, so its ticks
            // run while the modal window's loop is pumping.
            using (var timer = new Timer {Interval = 200})
            {
                timer.Tick += (sender, e) =>
                {
                    // LastOrDefault takes the most recently opened form.
                    var form = Application.OpenForms.Cast<Form>().LastOrDefault();
                    if (form == null || pending.Count == 0) return;
                    pending.Dequeue()(form);
                };
                timer.Start();
                var build = TestBuild.Run(tasks);
                // If a step never ran, for example because no form opened, the test fails here.
                Assert.Empty(pending);
                return build;
            }
        }

        private static void Click(Form form, string text)
        {
            // First throws when no button has exactly this text, so the case must match, as in
            // "OK" and "Ok" below.
            form.Controls.OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        [Fact]
        public void MessageBoxShowsTheMessageAndTheBuildGoesOnWhenItCloses()
        {
            string title = null, message = null;
            var build = RunWithWindow("<messageBox caption=\"Deploy\" message=\"Ready to go\"/><property name=\"after\" value=\"yes\"/>", form =>
            {
                title = form.Text;
                // Mono's message box paints its text; it keeps it in this field.
                message = (string) form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Click(form, "OK");
            });
            Assert.Equal("Deploy", title);
            Assert.Equal("Ready to go", message);
            // after is set only once the box has closed and the build has gone on.
            Assert.Equal("yes", build["after"]);
        }

        [Fact]
        public void DialogWindowKeepsAnEmptyRequiredFieldOpenThenSetsEveryField()
        {
            string marker = null, markerWhenFilled = null;
            // The first Ok has Name empty, so the window stays open and the second step gets the
            // same form with * showing.
            var build = RunWithWindow(Dialog,
                form => Click(form, "Ok"),
                form =>
                {
                    marker = form.Controls["errorLblName"].Text;
                    form.Controls["name"].Text = "shop";
                    Click(form, "Ok");
                    // Read after the second Ok, when Name is filled, so the marker is empty by
                    // then.
                    markerWhenFilled = form.Controls["errorLblName"].Text;
                });
            Assert.Equal("*", marker);
            Assert.Equal("", markerWhenFilled);
            Assert.Equal("shop", build["name"]);
            Assert.Equal("web1", build["server"]);
            Assert.Equal("read only", build["note"]);
        }

        [Fact]
        public void DialogWindowCancelSetsNoProperty()
        {
            var build = RunWithWindow(Dialog, form => Click(form, "Cancel"));
            // Cancel leaves even server, which had a value, unset.
            Assert.False(build.Project.Properties.Contains("server"));
        }
    }
}
