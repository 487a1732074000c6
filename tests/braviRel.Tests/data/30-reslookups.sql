-- Reservation look-ups (ReservationLookupTests.cs): client 33, properties 3301-3305 each with its
-- credit-limit policy, rooms 33xx, reservations 330xx with their master folios (folioID =
-- reservationID), key encoder requests, CRS code mappings, countries and states.
INSERT INTO property (propertyID, clientID, propertyName, assignRoomsAutomatic, defaultCreditLimitOnReservation,
    defaultCreditLimitType, percentCreditLimitOnReservation, FixedCreditLimitOnReservation,
    noOfNightChargesasCreditOnReservation) VALUES
    (3301, 33, 'Percent of total charges', 1, 1, 1, 50, NULL, NULL),
    (3302, 33, 'Percent of room charges', 0, 1, 2, 50, NULL, NULL),
    (3303, 33, 'Percent of balance', 0, 1, 3, 50, NULL, NULL),
    (3304, 33, 'Fixed amount', 0, 2, NULL, NULL, 300, NULL),
    (3305, 33, 'First night', 0, 3, NULL, NULL, NULL, 1);
INSERT INTO roomClass (roomClassID, propertyID, roomClassName) VALUES
    (331, 3301, 'Double'), (332, 3302, 'Double'), (333, 3303, 'Double'), (334, 3304, 'Double'), (335, 3305, 'Double');
INSERT INTO room (roomID, propertyID, roomClassID, roomNumber) VALUES
    (3311, 3301, 331, '11'), (3312, 3301, 331, '12'), (3313, 3301, 331, '13'),
    (3321, 3302, 332, '21'), (3331, 3303, 333, '31'), (3341, 3304, 334, '41'), (3351, 3305, 335, '51');

-- 33001 is edited (May 1-3 in room 11), 33002 holds room 12 on May 3; 33011-33015 have one
-- property each; 33016 is made tax exempt and 33017 checks out.
INSERT INTO reservation (reservationID, confirmationNumber, statusID, clientID, propertyID, guestFirstName, guestLastName,
    dateStart, dateEnd) VALUES
    (33001, '433001', 1, 33, 3301, 'Ida', 'Edit', '2032-05-01', '2032-05-03'),
    (33002, '433002', 1, 33, 3301, 'Ben', 'Blocker', '2032-05-03', '2032-05-04'),
    (33011, '433011', 1, 33, 3301, 'Guest', 'Total', '2032-06-01', '2032-06-03'),
    (33012, '433012', 1, 33, 3302, 'Guest', 'Room', '2032-06-01', '2032-06-03'),
    (33013, '433013', 1, 33, 3303, 'Guest', 'Balance', '2032-06-01', '2032-06-03'),
    (33014, '433014', 1, 33, 3304, 'Guest', 'Fixed', '2032-06-01', '2032-06-03'),
    (33015, '433015', 1, 33, 3305, 'Guest', 'Nights', '2032-06-01', '2032-06-03'),
    (33016, '433016', 1, 33, 3301, 'Tess', 'Exempt', '2032-06-01', '2032-06-03'),
    (33017, '433017', 2, 33, 3301, 'Otto', 'Out', '2032-06-01', '2032-06-03');
INSERT INTO roomAssignment (reservationID, dateEffective, roomID, roomClassID, propertyID, statusID) VALUES
    (33001, '2032-05-01', 3311, 331, 3301, 1), (33001, '2032-05-02', 3311, 331, 3301, 1),
    (33002, '2032-05-03', 3312, 331, 3301, 1),
    (33011, '2032-06-01', 3313, 331, 3301, 1), (33011, '2032-06-02', 3313, 331, 3301, 1),
    (33012, '2032-06-01', 3321, 332, 3302, 1), (33012, '2032-06-02', 3321, 332, 3302, 1),
    (33013, '2032-06-01', 3331, 333, 3303, 1), (33013, '2032-06-02', 3331, 333, 3303, 1),
    (33014, '2032-06-01', 3341, 334, 3304, 1), (33014, '2032-06-02', 3341, 334, 3304, 1),
    (33015, '2032-06-01', 3351, 335, 3305, 1), (33015, '2032-06-02', 3351, 335, 3305, 1),
    (33016, '2032-06-01', 3312, 331, 3301, 1), (33016, '2032-06-02', 3312, 331, 3301, 1),
    (33017, '2032-06-01', 3311, 331, 3301, 2), (33017, '2032-06-02', 3311, 331, 3301, 2);
INSERT INTO reservationContact (reservationID, contactTypeID, contactFirstName)
    SELECT r.reservationID, t.contactTypeID, r.guestFirstName
    FROM reservation r JOIN (SELECT 1 AS contactTypeID UNION ALL SELECT 2) t
    WHERE r.reservationID BETWEEN 33001 AND 33099;
INSERT INTO folio (folioID, reservationID, folioName, folioDescription, folioTypeID, isDefault, propertyID)
    SELECT r.reservationID, r.reservationID, 'Master', 'Master Folio', 1, 1, r.propertyID
    FROM reservation r WHERE r.reservationID BETWEEN 33001 AND 33099;

-- Each folio: a room charge of 100 with a tax of 10 on both nights, a minibar charge of 20 on the
-- second night and a cash payment of 50, all posted.
INSERT INTO folioItem (itemID, folioID, isMaster, dateEffective, ledgerAccountID, ledgerAccountName, ledgerAccountTypeID,
    propertyID, reservationID, amount, transactionStatusID, isTaxable, dateInsert)
    SELECT CONCAT(LPAD(f.folioID, 8, '0'), '-0000-0000-0000-00000000000', i.n), f.folioID, i.isMaster,
           r.dateStart + INTERVAL i.night DAY, i.ledgerAccountID, i.ledgerAccountName, i.ledgerAccountTypeID,
           f.propertyID, f.reservationID, i.amount, 2, i.isTaxable, r.dateStart
    FROM folio f
         JOIN reservation r ON r.reservationID = f.reservationID
         JOIN (SELECT 1 AS n, 1 AS isMaster, 0 AS night, 33901 AS ledgerAccountID, 'Room Charge' AS ledgerAccountName,
                      2 AS ledgerAccountTypeID, 100 AS amount, 1 AS isTaxable
               UNION ALL SELECT 1, 0, 0, 33902, 'Room Tax', 4, 10, 0
               UNION ALL SELECT 2, 1, 1, 33901, 'Room Charge', 2, 100, 1
               UNION ALL SELECT 2, 0, 1, 33902, 'Room Tax', 4, 10, 0
               UNION ALL SELECT 3, 1, 1, 33903, 'Minibar', 1, 20, 0
               UNION ALL SELECT 4, 1, 1, 33904, 'Cash', 3, -50, 0) i
    WHERE f.folioID BETWEEN 33001 AND 33099;
-- A pending charge on the folio that checks out.
INSERT INTO folioItem (itemID, folioID, isMaster, dateEffective, ledgerAccountID, ledgerAccountName, ledgerAccountTypeID,
    propertyID, reservationID, amount, transactionStatusID, dateInsert) VALUES
    ('00033017-0000-0000-0000-000000000005', 33017, 1, '2032-06-02', 33903, 'Minibar', 1, 3301, 33017, 8, 1, '2032-06-02');

INSERT INTO keyInformation (propertyID, toStationNumber, terminalNumber, keyLink, reservationID, roomNumber, guestName,
    dateArrive, dateDepart, numberOfKeys, dateInsert) VALUES
    (3301, 'FD1', 'ENC1', 0, 33001, '11', 'Ida Edit', '2032-05-01', '2032-05-03', 2, '2032-05-01'),
    (3301, 'FD1', 'ENC1', 1, 33016, '12', 'Tess Exempt', '2032-06-01', '2032-06-03', 1, '2032-06-01');

INSERT INTO crs (crsID, crsName) VALUES (7, 'Channel Seven');
INSERT INTO crsCodeMapping (crsID, codeType, clientID, propertyID, crsCode, innCenterValue) VALUES
    (7, 'CCType', 33, NULL, 'VI', '2'),
    (7, 'RatePlan', 33, NULL, 'BAR', '12'),
    (7, 'RoomType', NULL, 3301, 'DBL', '331'),
    (7, 'ResStatus', NULL, NULL, 'HK', '1'),
    (7, 'Source', 33, NULL, 'WEB', '5'),
    (7, 'Property', NULL, NULL, 'HOTEL33', '3301'),
    (7, 'ChainCode', NULL, NULL, 'CH', '41'),
    (7, 'OriginCode', NULL, NULL, 'GDS', '42');

INSERT INTO country (countryID, countryCode, countryName) VALUES (1, 'US', 'United States'), (2, 'GB', 'United Kingdom');
INSERT INTO state (stateID, countryID, stateCode, stateName) VALUES (10, 1, 'CA', 'California'), (11, 1, 'NY', 'New York');
