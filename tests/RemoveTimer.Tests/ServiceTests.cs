/*
 * Exercises each operation of the service client against the service ServiceFixture runs in this
 * process, and reads its database directly through App.DB for rules the client does not expose.
 * Each test uses fresh user ids, so timers left by other tests in the shared database do not reach
 * its lists. Timers here are registered inactive with a fixed future fire time, so the running
 * file remover never acts on them.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using pelretix.Apps.RemoveTimer.RemoveTimerServiceReference;
using pelretix.Srvs.RemoveTimer;
using Xunit;

namespace RemoveTimer.Tests
{
    /// <summary>
    /// The app's client against the running service.
    /// </summary>
    [Collection("Service")]
    public class ServiceTests
    {
        /// <summary>
        /// Shared with FileRemoverTests; every client call passes it, and a different key makes the
        /// service fault.
        /// </summary>
        public const string AccessKey = "F482BBF2-CCC4-4363-B1C7-E4148359154D";
        /// <summary>
        /// A fixed local time in the future, so a timer with it is never due during the run.
        /// </summary>
        static readonly DateTime Fire = new DateTime(2031, 1, 2, 3, 4, 0, DateTimeKind.Local);

        static XElement Register(RemoveTimerServiceClient client, string userId, string objectId)
        {
            return client.RegisterTimer(userId, "File", "/", objectId, Fire, false, "/tmp/a.txt", AccessKey);
        }

        [Fact]
        public void NopAnswers()
        {
            ServiceFixture.NewClient().Nop();
        }

        [Fact]
        public void RegisterTimerReturnsTheTimerAndRefusesAWrongKey()
        {
            var client = ServiceFixture.NewClient();
            var timer = Register(client, Guid.NewGuid().ToString(), "12345");
            Assert.Equal("Timer", timer.Name.LocalName);
            Assert.Equal("File", timer.Attribute("type").Value);
            Assert.Equal("/", timer.Attribute("device").Value);
            Assert.Equal("12345", timer.Attribute("objectId").Value);
            Assert.Equal(Fire, DateTime.Parse(timer.Attribute("fire").Value));
            // Booleans come back in bool.ToString form, True or False.
            Assert.Equal("False", timer.Attribute("isActivated").Value);
            Assert.Equal("/tmp/a.txt", timer.Attribute("option").Value);

            // ThrowsAny also accepts FaultException subclasses such as FaultException<T>.
            Assert.ThrowsAny<FaultException>(() => client.RegisterTimer("u", "File", "/", "1", Fire, false, "", "WRONG-KEY"));
        }

        [Fact]
        public void GetTimersListsTheUsersTimersAndGetTimerOne()
        {
            var client = ServiceFixture.NewClient();
            var userId = Guid.NewGuid().ToString();
            var first = Register(client, userId, "1").Attribute("id").Value;
            var second = Register(client, userId, "2").Attribute("id").Value;
            // A timer of another user, which GetTimers must leave out.
            Register(client, Guid.NewGuid().ToString(), "3");

            // Ids are sorted on both sides because the order the service returns them in is not
            // asserted.
            var ids = client.GetTimers(userId, AccessKey).Select(p => p.Attribute("id").Value).OrderBy(p => p);
            Assert.Equal(new[] { first, second }.OrderBy(p => p), ids);
            Assert.Equal("2", client.GetTimer(userId, second, AccessKey).Attribute("objectId").Value);
        }

        [Fact]
        public void ActivateAndDeactivateSetIsActivated()
        {
            var client = ServiceFixture.NewClient();
            var userId = Guid.NewGuid().ToString();
            var id = Register(client, userId, "4").Attribute("id").Value;
            client.ActivateTimer(userId, id, AccessKey);
            Assert.Equal("True", client.GetTimer(userId, id, AccessKey).Attribute("isActivated").Value);
            client.DeactivateTimer(userId, id, AccessKey);
            Assert.Equal("False", client.GetTimer(userId, id, AccessKey).Attribute("isActivated").Value);
        }

        [Fact]
        public void UpdateTimerDateTimeSetsFire()
        {
            var client = ServiceFixture.NewClient();
            var userId = Guid.NewGuid().ToString();
            var id = Register(client, userId, "5").Attribute("id").Value;
            var fire = Fire.AddDays(3);
            client.UpdateTimerDateTime(userId, id, fire, AccessKey);
            Assert.Equal(fire, DateTime.Parse(client.GetTimer(userId, id, AccessKey).Attribute("fire").Value));
        }

        [Fact]
        public void UnregisterTimerRemovesIt()
        {
            var client = ServiceFixture.NewClient();
            var userId = Guid.NewGuid().ToString();
            var id = Register(client, userId, "6").Attribute("id").Value;
            client.UnregisterTimer(userId, id, AccessKey);
            Assert.Null(client.GetTimer(userId, id, AccessKey));
            Assert.Empty(client.GetTimers(userId, AccessKey));
        }

        [Fact]
        public void AnotherUserOrAWrongKeyReachesNoTimer()
        {
            var client = ServiceFixture.NewClient();
            var userId = Guid.NewGuid().ToString();
            var other = Guid.NewGuid().ToString();
            var id = Register(client, userId, "8").Attribute("id").Value;

            // Calls under another user neither throw nor change the timer, as the reads at the end
            // confirm; GetTimer just returns null.
            Assert.Null(client.GetTimer(other, id, AccessKey));
            client.ActivateTimer(other, id, AccessKey);
            client.UpdateTimerDateTime(other, id, Fire.AddDays(1), AccessKey);
            client.UnregisterTimer(other, id, AccessKey);
            // A wrong key faults even for the owner.
            Assert.ThrowsAny<FaultException>(() => client.GetTimer(userId, id, "WRONG-KEY"));
            Assert.ThrowsAny<FaultException>(() => client.ActivateTimer(userId, id, "WRONG-KEY"));
            Assert.ThrowsAny<FaultException>(() => client.UnregisterTimer(userId, id, "WRONG-KEY"));

            var timer = client.GetTimer(userId, id, AccessKey);
            Assert.Equal("False", timer.Attribute("isActivated").Value);
            Assert.Equal(Fire, DateTime.Parse(timer.Attribute("fire").Value));
        }

        [Fact]
        public void SameDeviceAndObjectIdStayOneTimer()
        {
            var userId = Guid.NewGuid().ToString();
            // App.DB is reachable here because the service runs inside the test process.
            var id = App.DB.RegisterTimer(userId, "File", "/", "7", Fire, false, "");
            // Registering the same user, type, device and object id again returns the first id
            // instead of adding a row.
            Assert.Equal(id, App.DB.RegisterTimer(userId, "File", "/", "7", Fire.AddDays(1), true, ""));
            Assert.Single(App.DB.GetTimers(userId));
        }

        [Fact]
        public void EmptyUserIdIsFiledUnderStar()
        {
            // A fresh object id keeps this timer from merging with another test's row.
            var id = App.DB.RegisterTimer("", "File", "/", Guid.NewGuid().ToString("N"), Fire, false, "");
            Assert.Contains(App.DB.GetTimers(""), p => p.Attribute("id").Value == id);
            // Both lookups find the same timer, so a timer registered with an empty user id is
            // listed under * as well.
            Assert.Contains(App.DB.GetTimers("*"), p => p.Attribute("id").Value == id);
        }
    }
}
