-- Room charge tests (RoomChargeTests.cs): client 16, property 1601 (open) and 1602 (locked before
-- 10 May 2026), ledger accounts 160xx, plan 1601 (rates 1601-1605) and 1602 (long-stay rate 1606),
-- packages 161-163.

INSERT INTO property (propertyID, clientID, townID, propertyName, initialLockDate) VALUES
    (1601, 16, 16, 'Bay Inn', NULL),
    (1602, 16, 16, 'Cliff Inn', '2026-05-10');

INSERT INTO ledgerAccount (ledgerAccountID, clientID, propertyID, ledgerAccountName, ledgerAccountDescription, ledgerAccountTypeID, isSystem) VALUES
    (16001, 16, 1601, 'Room Charge', '', 2, 1),
    (16002, 16, 1601, 'Package', 'Package', 1, 0),
    (16003, 16, 1601, 'Room Tax', 'Room Tax', 4, 0),
    (16004, 16, 1601, 'Minibar', 'Minibar', 1, 0),
    (16005, 16, 1601, 'Cash', '', 3, 0);

INSERT INTO tax (propertyID, taxLedgerAccountID, chargeLedgerAccountID, taxValue, isPercent) VALUES
    (1601, 16003, 16001, 10, 1);

INSERT INTO ratePlan (ratePlanID, clientID, ratePlanDesc) VALUES
    (1601, 16, 'Bed and Breakfast'), (1602, 16, 'Long stay');

-- 1603 is a week with breakfast (70 of its 700; 10 a prorated night), 1604 a night with breakfast
-- (20 of 120), 1605 is 90 percent of 1601, 1606 a month with parking.
INSERT INTO rate (rateID, clientID, propertyID, ratePlanID, roomClassID, rateDisplayName, rateInterval, amount, componentAmount,
                  isProrated, proRateAmount, proRatedComponentAmount, packageID, derivedFromRateID, derivedOffsetAmount, derivedIsPercent) VALUES
    (1601, 16, 1601, 1601, 161, 'Rack', 1, 100, 0, 0, 0, 0, NULL, NULL, 0, 0),
    (1602, 16, 1601, 1601, 161, 'Weekly', 7, 630, 0, 1, 100, 0, NULL, NULL, 0, 0),
    (1603, 16, 1601, 1601, 161, 'Weekly B&B', 7, 630, 70, 1, 100, 10, 161, NULL, 0, 0),
    (1604, 16, 1601, 1601, 161, 'B&B', 1, 100, 20, 0, 0, 0, 162, NULL, 0, 0),
    (1605, 16, 1601, 1601, 161, 'Member', 1, 0, 0, 0, 0, 0, NULL, 1601, 90, 1),
    (1606, 16, 1601, 1602, 161, 'Monthly', 30, 3100, 0, 1, 0, 0, 163, NULL, 0, 0);
INSERT INTO rateSeason (rateID, propertyID, name, dateStart, dateEnd) VALUES
    (1601, 1601, '2026', '2026-01-01', '2026-12-31'), (1602, 1601, '2026', '2026-01-01', '2026-12-31'),
    (1603, 1601, '2026', '2026-01-01', '2026-12-31'), (1604, 1601, '2026', '2026-01-01', '2026-12-31'),
    (1605, 1601, '2026', '2026-01-01', '2026-12-31'), (1606, 1601, '2026', '2026-01-01', '2026-12-31');

INSERT INTO packageComponent (packageID, ledgerAccountID, componentName, amount, chargeBasis) VALUES
    (161, 16002, 'Breakfast', 35, 2),
    (162, 16002, 'Breakfast', 10, 2),
    (163, 16002, 'Parking', 310, 1);

-- Reservation 16090's stored folio: a stay of 1-4 Sep 2026 in room 161, and a minibar charge
-- on 20 Sep in room 165.
INSERT INTO folio (folioID, reservationID, accountID, folioName, folioDescription, folioTypeID, folioStatusID, isDefault, propertyID) VALUES
    (160901, 16090, NULL, 'Master', 'Master Folio', 1, 1, 1, 1601);
INSERT INTO folioItem (transactionID, itemID, folioID, isMaster, dateEffective, ledgerAccountID, ledgerAccountName, ledgerAccountTypeID,
                       displayCaption, roomID, roomNumber, propertyID, reservationID, amount, transactionStatusID, isTaxable, dateInsert) VALUES
    (1609001, 'd1600000-0000-0000-0000-000000000001', 160901, 1, '2026-09-01', 16001, 'Room Charge', 2, 'Rack', 161, '161', 1601, 16090, 100, 1, 1, '2026-08-01'),
    (1609002, 'd1600000-0000-0000-0000-000000000002', 160901, 1, '2026-09-02', 16001, 'Room Charge', 2, 'Rack', 161, '161', 1601, 16090, 100, 1, 1, '2026-08-01'),
    (1609003, 'd1600000-0000-0000-0000-000000000002', 160901, 0, '2026-09-02', 16003, 'Room Tax', 4, 'Room Tax', 161, '161', 1601, 16090, 10, 1, 1, '2026-08-01'),
    (1609004, 'd1600000-0000-0000-0000-000000000003', 160901, 1, '2026-09-02', 16004, 'Minibar', 1, 'Minibar', 161, '161', 1601, 16090, 12, 2, 0, '2026-08-01'),
    (1609005, 'd1600000-0000-0000-0000-000000000004', 160901, 1, '2026-09-03', 16001, 'Room Charge', 2, 'Rack', 161, '161', 1601, 16090, 100, 1, 1, '2026-08-01'),
    (1609006, 'd1600000-0000-0000-0000-000000000005', 160901, 1, '2026-09-20', 16004, 'Minibar', 1, 'Minibar', 165, '165', 1601, 16090, 8, 2, 0, '2026-08-01');
