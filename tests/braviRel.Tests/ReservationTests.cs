/*
 * Runs Reservation's booking, saving and loading against a seeded database, with one connection
 * per test. NewBooking builds an unsaved stay whose constructor assigns the rooms. Save wraps
 * saveReservation in a transaction that is committed on return or rolled back on a throw. Load
 * reads the stay back by id, so the asserts compare stored state rather than the object in memory.
 * Methods that work through resCommandObj are given a command with a transaction, which the test
 * commits itself.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace braviRel.Tests
{
    /// <summary>
    /// Reservations booked, filled from a profile, saved, reloaded and changed as the reservation pages
    /// do. Each test books its own dates at property 300 (King rooms class 31, Queen rooms class 32).
    /// </summary>
    public class ReservationTests
    {
        /// <summary>
        /// Passed as the user id to every save and status change.
        /// </summary>
        private const int UserID = 71;

        /// <summary>
        /// A new booking of the first free room of the class, as the availability search starts it.
        /// </summary>
        private static Reservation NewBooking(SqlConnection conn, DateTime start, int nights, int roomClassID)
        {
            // With roomID -1 the constructor takes the first free room of roomClassID; when none
            // is free it throws "NO_ROOMS_AVAILABLE", as the refusal test shows. The departure is
            // start plus nights.
            Reservation res = new Reservation(0, innConstants.defaultReservationID, 1, -1, false, false, true, false, conn,
                2, 0, start, start.AddDays(nights), string.Empty, -1, roomClassID, 300, 30);
            res.InnClientID = 30;
            res.ReservationStatusValue = "1";
            res.GuestFirstName = "Ann";
            res.GuestLastName = "Guest";
            return res;
        }

        /// <summary>
        /// Saves inside a transaction as the page does: committed when the save returns, rolled
        /// back when it throws.
        /// </summary>
        private static void Save(SqlConnection conn, Reservation res, bool split = false, string excludeDates = "")
        {
            // The command carries the transaction, so every write saveReservation makes is
            // committed or rolled back together.
            SqlTransaction tran = conn.BeginTransaction();
            SqlCommand cmd = new SqlCommand { Connection = conn, Transaction = tran };
            try
            {
                // A reservation still holding the default id has never been saved, so it has no
                // earlier room list; otherwise SavedRoomsList gives the rooms as last stored for
                // saveReservation.
                DataTable roomsBeforeSave = res.ReservationID == innConstants.defaultReservationID ? null : res.SavedRoomsList;
                res.saveReservation(cmd, null, res.RoomsAssignmentList, roomsBeforeSave, split, UserID, excludeDates, 1);
                tran.Commit();
            }
            catch
            {
                // Rolling back before rethrowing leaves no open transaction on the connection, so
                // later saves in the same test can begin their own, and Assert.Throws still
                // receives the original exception.
                tran.Rollback();
                throw;
            }
        }

        private static Reservation Load(SqlConnection conn, int reservationID)
        {
            // Each call returns a new object built from the database.
            return Reservation.GetReservation(reservationID, 1, -1, conn);
        }

        private static string[] RoomsByNight(Reservation res)
        {
            ArrayList rooms = new ArrayList();
            foreach (RoomAssignment night in res.RoomsAssignmentList)
            {
                // dateEffective is a formatted date string, so each entry reads "MM/dd/yyyy room".
                rooms.Add(night.dateEffective + " " + night.roomNumber);
            }
            return (string[])rooms.ToArray(typeof(string));
        }

        [Fact]
        public void NewBooking_SavedThenLoaded_GivesBackGuestDatesNightsRoomsAndFolio()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = NewBooking(conn, new DateTime(2031, 1, 10), 3, 31);
                // The room is read before saving so that every loaded night can be compared with
                // the one the constructor chose.
                string room = ((RoomAssignment)res.RoomsAssignmentList[0]).roomNumber;
                Save(conn, res);

                Reservation loaded = Load(conn, res.ReservationID);

                Assert.Equal("Ann", loaded.GuestFirstName);
                Assert.Equal(new DateTime(2031, 1, 10), loaded.StartDate);
                Assert.Equal(new DateTime(2031, 1, 13), loaded.EndDate);
                Assert.Equal(new[] { "01/10/2031 " + room, "01/11/2031 " + room, "01/12/2031 " + room }, RoomsByNight(loaded));
                Assert.Equal(res.ConfirmationNumber, loaded.ConfirmationNumber);
                // A saved booking has a master folio with a positive id.
                Assert.True(loaded.ResMasterFolio.FolioID > 0);
            }
        }

        [Fact]
        public void NewBooking_WithNoFreeRoom_IsRefused()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Class 39 has no free room on those nights, so the constructor itself throws.
                Exception e = Assert.Throws<Exception>(() => NewBooking(conn, new DateTime(2031, 1, 20), 2, 39));

                Assert.Equal("NO_ROOMS_AVAILABLE", e.Message);
            }
        }

        [Fact]
        public void Booking_FilledFromAGuestProfile_KeepsTheProfileDetailsAndNotes()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = NewBooking(conn, new DateTime(2031, 2, 1), 2, 31);
                // Profile 3001 is copied in three steps before the first save: the guest and
                // billing fields, then the notes, then the charge routing.
                res.GuestProfile = new Account(0, 3001, string.Empty, conn);
                res.copyAccountToReservation();
                res.copyAccountNotesToReservationNotes();
                res.copyChargeRoutingToReservation();
                Save(conn, res);

                Reservation loaded = Load(conn, res.ReservationID);

                Assert.Equal("Ada Lovelace", loaded.GuestFirstName + " " + loaded.GuestLastName);
                Assert.Equal("London", loaded.MailingCity);
                Assert.Equal("Cash", loaded.BillingTypeName);
                Assert.Equal("Leisure", loaded.MarketSegmentName);
                Assert.Equal("Ada Lovelace", loaded.GuestProfile.AccountName);
                Assert.Single(loaded.CurrentNotes.NotesItems);
                Assert.Equal("Prefers a quiet room", ((NotesItem)loaded.CurrentNotes.NotesItems[0]).Note);
            }
        }

        [Fact]
        public void Save_WhenAnotherBookingTookTheRoom_RaisesNoRooms()
        {
            using (SqlConnection conn = Db.Open())
            {
                // All three bookings are built before any is saved, so the later two hold rooms
                // chosen while the first was not yet stored.
                Reservation first = NewBooking(conn, new DateTime(2031, 3, 1), 2, 32);
                Reservation second = NewBooking(conn, new DateTime(2031, 3, 1), 2, 32);
                Reservation advancedGroup = NewBooking(conn, new DateTime(2031, 3, 1), 2, 32);
                advancedGroup.IsAdvancedGroupReservation = true;
                Save(conn, first);

                Exception e = Assert.Throws<Exception>(() => Save(conn, second));

                Assert.Equal(innConstants.NO_ROOMS_ERROR_MESSAGE, e.Message);
                // An advanced group booking fails with the same message.
                Assert.Equal(innConstants.NO_ROOMS_ERROR_MESSAGE, Assert.Throws<Exception>(() => Save(conn, advancedGroup)).Message);
            }
        }

        [Fact]
        public void Save_WhenItsUnchangedRoomsWereTaken_KeepsTheChangesAndRollsTheRoomsBackToItsSavePoint()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation booked = NewBooking(conn, new DateTime(2031, 3, 10), 2, 32);
                Save(conn, booked);
                Reservation res = Load(conn, booked.ReservationID);
                // Cancelling frees the room, and a new booking then takes it for the same nights.
                res.changeReservationStatusValue(res.ReservationID, (int)Enums.ReservationStatus.CancelByManager, UserID);
                Save(conn, NewBooking(conn, new DateTime(2031, 3, 10), 2, 32));

                res.GuestLastName = "Reinstated";
                // Saving the stale copy does not throw.
                Save(conn, res);

                Reservation loaded = Load(conn, res.ReservationID);
                // The save sets Errmsg and still writes the name change and the in-memory status,
                // 1. The reloaded rooms equal the ones the copy holds.
                Assert.Equal(innConstants.NO_ROOMS_ERROR_MESSAGE_WITH_SAVE, res.Errmsg);
                Assert.Equal("Reinstated", loaded.GuestLastName);
                Assert.Equal("1", loaded.ReservationStatusValue);
                Assert.Equal(RoomsByNight(res), RoomsByNight(loaded));
            }
        }

        [Fact]
        public void Save_OfAReservationChangedSinceItWasLoaded_RaisesConcurrency()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = NewBooking(conn, new DateTime(2031, 4, 1), 2, 31);
                Save(conn, res);
                // Both copies load the same stored version, so saving theirs first makes mine
                // stale.
                Reservation mine = Load(conn, res.ReservationID);
                Reservation theirs = Load(conn, res.ReservationID);
                theirs.GuestLastName = "Theirs";
                Save(conn, theirs);

                mine.GuestLastName = "Mine";
                Exception e = Assert.Throws<Exception>(() => Save(conn, mine));

                // The stale save throws RESERVATION_CONCURRENCY, and its rollback keeps the
                // earlier write.
                Assert.Equal(innConstants.RESERVATION_CONCURRENCY, e.Message);
                Assert.Equal("Theirs", Load(conn, res.ReservationID).GuestLastName);
            }
        }

        [Fact]
        public void ExcludeRoomsForReservation_DropsTheChosenNights()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = NewBooking(conn, new DateTime(2031, 5, 1), 3, 31);
                Save(conn, res);
                Reservation loaded = Load(conn, res.ReservationID);

                SqlTransaction tran = conn.BeginTransaction();
                loaded.resCommandObj = new SqlCommand { Connection = conn, Transaction = tran };
                // Drops the second of three nights; after reload the first and third remain and
                // the list has two entries.
                loaded.excludeRoomsForReservation(loaded.ReservationID, "05/02/2031", 2, UserID);
                tran.Commit();

                Reservation reloaded = Load(conn, res.ReservationID);
                Assert.Equal(new[] { "05/01/2031", "05/03/2031" }, new[] { ((RoomAssignment)reloaded.RoomsAssignmentList[0]).dateEffective, ((RoomAssignment)reloaded.RoomsAssignmentList[1]).dateEffective });
                Assert.Equal(2, reloaded.RoomsAssignmentList.Count);

                // One whose every night was dropped (data/74-reservation-mends.sql) loads with no room.
                Reservation noNights = Load(conn, 8400001);
                // A seeded reservation with no nights loads with an empty room list and RoomID 0.
                Assert.Empty(noNights.RoomsAssignmentList);
                Assert.Equal(0, noNights.RoomID);
            }
        }

        [Fact]
        public void Save_WithExcludedDates_LeavesThoseNightsOutAfterAReload()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = NewBooking(conn, new DateTime(2031, 5, 10), 3, 31);
                Save(conn, res);
                Reservation loaded = Load(conn, res.ReservationID);

                // The excludeDates argument of the save drops that night, the third, from the
                // stored stay.
                Save(conn, loaded, false, "05/12/2031");

                Reservation reloaded = Load(conn, res.ReservationID);
                Assert.Equal(2, reloaded.RoomsAssignmentList.Count);
                Assert.Equal("05/11/2031", ((RoomAssignment)reloaded.RoomsAssignmentList[1]).dateEffective);
            }
        }

        [Fact]
        public void Save_OfASplitStay_WritesOneRangePerRoom()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = NewBooking(conn, new DateTime(2031, 6, 1), 3, 31);
                Save(conn, res);
                Reservation loaded = Load(conn, res.ReservationID);
                // An unsaved one-night booking for the middle night is built only to find a room
                // free then, and its room replaces the middle night's room.
                RoomAssignment freeThatNight = (RoomAssignment)NewBooking(conn, new DateTime(2031, 6, 2), 1, 31).RoomsAssignmentList[0];
                RoomAssignment middle = (RoomAssignment)loaded.RoomsAssignmentList[1];
                middle.roomID = freeThatNight.roomID;
                middle.roomNumber = freeThatNight.roomNumber;

                // With split set to true the save stores the middle night in the other room. The
                // first and last nights stay in the original room, and IsRoomsSplit is set after
                // reload.
                Save(conn, loaded, true);

                Reservation reloaded = Load(conn, res.ReservationID);
                string room = ((RoomAssignment)res.RoomsAssignmentList[0]).roomNumber;
                Assert.Equal(new[] { "06/01/2031 " + room, "06/02/2031 " + middle.roomNumber, "06/03/2031 " + room }, RoomsByNight(reloaded));
                Assert.True(reloaded.IsRoomsSplit);

                // Saved again without a promo code.
                reloaded.PromoCode = null;
                // Saving the split stay again with a null PromoCode leaves the stored rooms
                // unchanged.
                Save(conn, reloaded, true);
                Assert.Equal(RoomsByNight(reloaded), RoomsByNight(Load(conn, res.ReservationID)));
            }
        }

        [Fact]
        public void GroupReservation_FromARoomBlock_IsSavedWithTheBlocksRooms()
        {
            using (SqlConnection conn = Db.Open())
            {
                // SessionData is static and shared by all tests, and these values are set before
                // the group reservation is built.
                SessionData.ClientID = 30;
                SessionData.SourceID = 1;
                SessionData.UserID = UserID;
                RoomBlock block = new RoomBlock { RoomBlockID = 55, AutoAssignRoom = true };
                block.RoomBlockStayInformation.Adults = "2";
                block.RoomBlockStayInformation.Children = string.Empty;
                block.RoomBlockStayInformation.ArriveDate = "07/01/2031";
                block.RoomBlockStayInformation.DepartDate = "07/03/2031";
                block.RoomBlockStayInformation.RatePlanID = "12";
                block.RoomBlockStayInformation.PromoCode = string.Empty;
                // Built without dates or rooms; createReservationForGroup fills them from the
                // block and from account 3002.
                Reservation res = new Reservation(0, innConstants.defaultReservationID, 1, -1, false, false, false, false, conn);
                res.innUserContainer = new UserContainer { UserName = "reservations" };

                res.createReservationForGroup("3002", block, 32, 300, true);
                Save(conn, res);

                Reservation loaded = Load(conn, res.ReservationID);
                Assert.True(loaded.IsGroup);
                // The guest first name is the GroupName constant and the company name comes from
                // the account. Each of the two nights carries block id 55.
                Assert.Equal(innConstants.GroupName, loaded.GuestFirstName);
                Assert.Equal("Acme Travel Ltd", loaded.CompanyName);
                Assert.Equal("55", loaded.BlockID);
                Assert.Equal(new[] { "55", "55" }, new[] { ((RoomAssignment)loaded.RoomsAssignmentList[0]).BlockID, ((RoomAssignment)loaded.RoomsAssignmentList[1]).BlockID });
            }
        }

        [Fact]
        public void StatusAndCreditLimit_AreChanged_AndASourceGivesItsDefaultStatus()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = NewBooking(conn, new DateTime(2031, 8, 1), 2, 31);
                Save(conn, res);

                // Status 6 and credit limit 250 are written directly, outside Save.
                res.changeReservationStatusAndCreditLimit(res.ReservationID, 6, UserID, 250);

                Reservation loaded = Load(conn, res.ReservationID);
                Assert.Equal("6", loaded.ReservationStatusValue);
                Assert.Equal(250d, loaded.ResMasterFolio.CreditLimit);
                // The default status depends on the source: 2 for source 5 and 1 for source 6 at
                // property 300.
                Assert.Equal(new[] { 2, 1 }, new[] { res.getDefaultStatusValue(5, 300, conn), res.getDefaultStatusValue(6, 300, conn) });
            }
        }

        [Fact]
        public void FolioHelpers_ResetASavedFolioForTheNextSave_AndSaveAnAccountFolio()
        {
            using (SqlConnection conn = Db.Open())
            {
                Reservation res = NewBooking(conn, new DateTime(2031, 8, 10), 2, 31);
                Save(conn, res);
                // After resetFolioStatus the same in-memory reservation saves a second time and
                // keeps its folio id, as the assert on FolioID shows.
                res.resetFolioStatus();
                res.GuestLastName = "Again";
                Save(conn, res);

                Account company = new Account(0, 3002, string.Empty, conn);
                SqlTransaction tran = conn.BeginTransaction();
                res.resCommandObj = new SqlCommand { Connection = conn, Transaction = tran };
                // SaveAccountFolio writes account 3002's master folio through resCommandObj, and
                // afterwards the account has a folio with a positive id.
                res.SaveAccountFolio(3002, company.AccMasterFolio);
                tran.Commit();

                Reservation loaded = Load(conn, res.ReservationID);
                Assert.Equal("Again", loaded.GuestLastName);
                Assert.Equal(res.ResMasterFolio.FolioID, loaded.ResMasterFolio.FolioID);
                Assert.True(new Account(0, 3002, string.Empty, conn).AccMasterFolio.FolioID > 0);
            }
        }

        [Fact]
        public void ChangeRoomsToDirty_AfterARoomMove_MarksBothRoomsDirty()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Nothing is loaded: UserUpdate and both room lists are set by hand, with 3201 in
                // the old list and 3202 in the new one.
                Reservation res = new Reservation(conn) { UserUpdate = UserID };
                res.OldRoomsAssignmentList = new ArrayList { new RoomAssignment { roomID = "3201" } };
                res.RoomsAssignmentList = new ArrayList { new RoomAssignment { roomID = "3202" } };
                SqlTransaction tran = conn.BeginTransaction();
                res.resCommandObj = new SqlCommand { Connection = conn, Transaction = tran };

                // Both the old and the new room end up dirty, as read back through getRoomDetails.
                res.changeRoomsToDirty();
                tran.Commit();

                ReservationQueries rooms = new ReservationQueries(conn);
                Assert.True(Convert.ToBoolean(rooms.getRoomDetails(3201).Tables[0].Rows[0]["isDirty"]));
                Assert.True(Convert.ToBoolean(rooms.getRoomDetails(3202).Tables[0].Rows[0]["isDirty"]));
            }
        }

        [Fact]
        public void RoomLists_OfASplitStay_NameEachRoomOnce()
        {
            // Runs without a database, since these helpers only read the room list.
            Reservation res = new Reservation();
            res.RoomsAssignmentList = new ArrayList
            {
                new RoomAssignment { roomID = "3101", dateEffective = "09/01/2031" },
                new RoomAssignment { roomID = "3102", dateEffective = "09/02/2031" },
                new RoomAssignment { roomID = "3101", dateEffective = "09/03/2031" }
            };

            // getUniqueRooms returns the room ids as ints, once each in first-seen order: 3101 and
            // 3102 from three nights.
            Assert.Equal(new object[] { 3101, 3102 }, res.getUniqueRooms(res.RoomsAssignmentList).ToArray());
            // fillAssRoomListTable keeps one row per night, repeats included, and
            // checkForSplitRooms finds more than one room in that table.
            Assert.Equal(3, res.fillAssRoomListTable(res.RoomsAssignmentList).Rows.Count);
            Assert.True(res.checkForSplitRooms(res.fillAssRoomListTable(res.RoomsAssignmentList)));
        }

        [Fact]
        public void TravelportReservation_IsAGdsReservation()
        {
            // Used through IGDS, TravelportReservation returns 0 from CreateNewReservation for
            // this entity, with no database connection.
            IGDS gds = new TravelportReservation();

            Assert.Equal(0, gds.CreateNewReservation(new TravelportEntity("TP1", "Travelport", 9)));
        }
    }
}
