-- PBX and POS interfaces (AdapterTests). Property 601 takes PBX events: rooms with stations, a
-- maid-code mapping, a call type, the telephone and video ledger accounts with a 10% phone tax, and
-- a house account. Property 602 takes POS checks and has its PBX interface at 127.0.0.1. Property 603
-- has no house account. Each test has its own room and reservation: 6101 (station 2101) and 6102
-- (station 2102, its folio closed) stay on 2026-03-02; 6103 (room 103), 6104 (room 201), 6105
-- (room 202) and 6106 (room 203) are in the house today.
INSERT INTO property (propertyID, clientID, propertyName) VALUES
    (601, 60, 'Lakeside'), (602, 60, 'Lakeside Grill'), (603, 60, 'Lakeside Annex');
INSERT INTO roomClass (roomClassID, propertyID, roomClassName) VALUES (6001, 601, 'King'), (6002, 602, 'King');
INSERT INTO room (roomID, propertyID, roomClassID, roomNumber) VALUES
    (6011, 601, 6001, '101'), (6012, 601, 6001, '102'), (6013, 601, 6001, '103'), (6014, 601, 6001, '104'),
    (6021, 602, 6002, '201'), (6022, 602, 6002, '202'), (6023, 602, 6002, '203');
INSERT INTO interfaceRoomMapping (propertyID, roomID, roomNumber, stationID) VALUES
    (601, 6011, '101', '2101'), (601, 6012, '102', '2102'), (601, 6013, '103', '2103'), (601, 6014, '104', '2104'),
    (602, 6021, '201', NULL), (602, 6022, '202', NULL), (602, 6023, '203', NULL);
INSERT INTO interfaceEventMapping (propertyID, deviceInterface, sysReferenceType, interfaceValue, mappedValue) VALUES
    (601, 1, 1, 2, '4'), (602, 1, 3, 1, 'BAR');
INSERT INTO callType (callTypeValue, callTypeDescription) VALUES ('L', 'Local');
INSERT INTO ledgerAccount (ledgerAccountID, clientID, propertyID, ledgerAccountName, ledgerAccountTypeID) VALUES
    (6301, 60, 601, 'Telephone', 1), (6303, 60, 601, 'Video On Demand', 1), (6310, 60, 601, 'Phone Tax', 4),
    (6320, 60, 602, 'Restaurant', 1);
INSERT INTO tax (propertyID, taxLedgerAccountID, chargeLedgerAccountID, taxValue, isPercent) VALUES (601, 6310, 6301, 10, 1);
INSERT INTO propertyInterfacePreferences (propertyID, callAccountingPostsTo, videoOnDemandPostsTo, pointOfSalePostsTo, otherDevicesPostsTo, pbxIpAddress) VALUES
    (601, 6301, 6303, -1, -1, ''), (602, -1, -1, 6320, 6320, '127.0.0.1');
INSERT INTO account (accountID, clientID, accountType, accountName) VALUES (6050, 60, 6, 'Lakeside House');
INSERT INTO propertyHouseAccount (propertyID, clientID, accountID) VALUES (601, 60, 6050);
INSERT INTO reservation (reservationID, confirmationNumber, frequentGuestID, statusID, clientID, propertyID, guestFirstName, guestLastName, dateStart, dateEnd) VALUES
    (6101, '6101', -1, 2, 60, 601, 'Ann', 'Lee', '2026-03-02', '2026-03-03'),
    (6102, '6102', -1, 2, 60, 601, 'Bo', 'Chen', '2026-03-02', '2026-03-03'),
    (6103, '6103', -1, 2, 60, 601, 'Cy', 'Diaz', CURDATE(), CURDATE() + INTERVAL 1 DAY),
    (6104, '6104', -1, 2, 60, 602, 'Di', 'Eng', CURDATE(), CURDATE() + INTERVAL 1 DAY),
    (6105, '6105', -1, 2, 60, 602, 'Ed', 'Fox', CURDATE(), CURDATE() + INTERVAL 1 DAY),
    (6106, '6106', -1, 2, 60, 602, 'Fay', 'Gill', CURDATE(), CURDATE() + INTERVAL 1 DAY);
INSERT INTO roomAssignment (reservationID, dateEffective, roomID, roomClassID, propertyID, statusID) VALUES
    (6101, '2026-03-02', 6011, 6001, 601, 2), (6102, '2026-03-02', 6012, 6001, 601, 2), (6103, CURDATE(), 6013, 6001, 601, 2),
    (6104, CURDATE(), 6021, 6002, 602, 2), (6105, CURDATE(), 6022, 6002, 602, 2),
    (6106, CURDATE(), 6023, 6002, 602, 2);
INSERT INTO folio (folioID, reservationID, accountID, folioName, folioStatusID, isDefault, propertyID) VALUES
    (6201, 6101, NULL, 'Master', 1, 1, 601), (6202, 6102, NULL, 'Master', 2, 1, 601), (6203, 6103, NULL, 'Master', 1, 1, 601),
    (6204, 6104, NULL, 'Master', 1, 1, 602), (6205, 6105, NULL, 'Master', 1, 1, 602), (6206, 6106, NULL, 'Master', 1, 1, 602),
    (6250, NULL, 6050, 'Master', 1, 1, 601);
