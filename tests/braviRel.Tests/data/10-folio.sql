-- Folio tests (FolioTests.cs): client 90, properties 901/902, ledger accounts 99xx, taxes, rates
-- 95xx, folios of reservation 9101, account 9201 and room block 9202. Reservations 9301-9399 start
-- with no folio.

INSERT INTO property (propertyID, clientID, townID, propertyName, initialLockDate) VALUES
    (901, 90, 5, 'Harbour House', NULL),
    (902, 90, 5, 'Hill Lodge', '2026-03-10');

INSERT INTO ledgerAccount (ledgerAccountID, clientID, propertyID, ledgerAccountName, ledgerAccountDescription, ledgerAccountTypeID, isSystem) VALUES
    (9901, 90, 901, 'Room Charge', '', 2, 1),
    (9902, 90, 901, 'Minibar', 'Minibar', 1, 0),
    (9903, 90, 901, 'Cash', '', 3, 0),
    (9904, 90, 901, 'Room Tax', 'Room Tax', 4, 0),
    (9905, 90, 901, 'Sales Tax', 'Sales Tax', 4, 0),
    (9906, 90, 901, 'Gift Certificate', 'Gift Certificate', 12, 0),
    (9907, 90, 901, 'Unit Expense', 'Unit Expense', 6, 0),
    (9908, 90, 901, 'TA Commission', 'TA Commission', 8, 0),
    (9909, 90, 902, 'Spa', '', 1, 0);

INSERT INTO tax (propertyID, taxLedgerAccountID, chargeLedgerAccountID, taxValue, isPercent) VALUES
    (901, 9904, 9901, 10, 1),
    (901, 9905, 9902, 5, 1);

INSERT INTO rate (rateID, clientID, propertyID, roomClassID, ratePlanID, rateDisplayName, amount) VALUES
    (9501, 90, 901, 11, 1, 'Rack Rate', 100),
    (9502, 90, 901, 12, 1, 'Suite Rate', 150);
INSERT INTO rateSeason (rateID, propertyID, name, dateStart, dateEnd) VALUES
    (9501, 901, 'March', '2026-03-01', '2026-03-31'),
    (9502, 901, 'March', '2026-03-01', '2026-03-31');

INSERT INTO folio (folioID, reservationID, accountID, folioName, folioDescription, folioTypeID, folioStatusID, isDefault,
                    propertyID, roomID, transAccountRefID, paymentTypeID, paymentTypeName) VALUES
    (91001, 9101, NULL, 'Master', 'Master Folio', 1, 1, 1, 901, NULL, NULL, 2, 'Credit Card'),
    (91002, 9101, NULL, 'Extras', 'Extras', 1, 1, 0, 901, NULL, 9201, NULL, NULL),
    (92001, NULL, 9201, 'Account-Master', 'Account-Master', 2, 1, 1, 901, NULL, NULL, NULL, NULL),
    (92101, NULL, 9202, 'Room Block', 'Room 102', 2, 1, 0, 901, 102, NULL, NULL, NULL);

INSERT INTO folioItem (transactionID, itemID, folioID, isMaster, parentItemID, dateEffective, ledgerAccountID, ledgerAccountName,
                         ledgerAccountTypeID, displayCaption, roomID, roomNumber, propertyID, reservationID, referenceId,
                         referenceTypeId, amount, transactionStatusID, isTaxable, giftCertificateNo, dateInsert) VALUES
    (910001, 'a0000000-0000-0000-0000-000000000001', 91001, 1, NULL, '2026-03-01', 9901, 'Room Charge', 2, 'Rack Rate', 101, '101', 901, 9101, 9501, 2, 100, 2, 1, NULL, '2026-03-01'),
    (910002, 'a0000000-0000-0000-0000-000000000001', 91001, 0, NULL, '2026-03-01', 9904, 'Room Tax', 4, 'Room Tax', 101, '101', 901, 9101, NULL, NULL, 10, 2, 1, NULL, '2026-03-01'),
    (910003, 'a0000000-0000-0000-0000-000000000002', 91001, 1, NULL, '2026-03-02', 9902, 'Minibar', 1, 'Minibar', 101, '101', 901, 9101, NULL, NULL, 20, 1, 0, NULL, '2026-03-02'),
    (910004, 'a0000000-0000-0000-0000-000000000003', 91001, 1, NULL, '2026-03-02', 9902, 'Minibar', 1, 'Minibar', 101, '101', 901, 9101, NULL, NULL, 15, 3, 0, NULL, '2026-03-02'),
    (910005, 'a0000000-0000-0000-0000-000000000004', 91001, 1, NULL, '2026-03-03', 9903, 'Cash', 3, 'Cash', 101, '101', 901, 9101, NULL, NULL, -50, 2, 0, NULL, '2026-03-03'),
    (910006, 'a0000000-0000-0000-0000-000000000005', 91001, 1, 'a0000000-0000-0000-0000-000000000002', '2026-03-04', 9902, 'Minibar', 1, 'Minibar', 101, '101', 901, 9101, NULL, NULL, 5, 2, 0, NULL, '2026-03-04'),
    (910007, 'a0000000-0000-0000-0000-000000000006', 91002, 1, NULL, '2026-03-02', 9902, 'Minibar', 1, 'Minibar', 101, '101', 901, 9101, NULL, NULL, 30, 2, 0, NULL, '2026-03-02'),
    (920001, 'b0000000-0000-0000-0000-000000000001', 92001, 1, NULL, '2026-02-10', 9906, 'Gift Certificate', 12, 'Gift Certificate#41', NULL, NULL, 901, NULL, NULL, NULL, 40, 2, 0, 41, '2026-02-10'),
    (920002, 'b0000000-0000-0000-0000-000000000002', 92001, 1, NULL, '2026-02-20', 9903, 'Cash', 3, 'Cash', NULL, NULL, 901, NULL, NULL, NULL, -25, 2, 0, NULL, '2026-02-20'),
    (920003, 'b0000000-0000-0000-0000-000000000003', 92001, 1, NULL, '2026-03-05', 9902, 'Minibar', 1, 'Minibar', NULL, NULL, 901, NULL, NULL, NULL, 12, 2, 0, NULL, '2026-03-05'),
    (921001, 'c0000000-0000-0000-0000-000000000001', 92101, 1, NULL, '2026-03-07', 9902, 'Minibar', 1, 'Welcome basket', 102, '102', 901, NULL, NULL, NULL, 9, 2, 0, NULL, '2026-03-01');

-- Template account 9220 (its master folio 92201); reservations 9120 (stay 10-13 March) and 9121
-- (20-22 March) were picked up from it.
INSERT INTO account (accountID, clientID, accountType, accountName) VALUES (9220, 90, 7, 'Harbour Wedding');
INSERT INTO reservation (reservationID, statusID, clientID, propertyID, dateStart, dateEnd, blockID, isPickedRes) VALUES
    (9120, 1, 90, 901, '2026-03-10', '2026-03-13', 9220, 1),
    (9121, 1, 90, 901, '2026-03-20', '2026-03-22', 9220, 1);
INSERT INTO folio (folioID, reservationID, accountID, folioName, folioDescription, folioTypeID, folioStatusID, isDefault, propertyID) VALUES
    (92201, NULL, 9220, 'Account-Master', 'Account-Master', 2, 1, 1, 901),
    (91201, 9120, NULL, 'Master', 'Master Folio', 1, 1, 1, 901),
    (91211, 9121, NULL, 'Master', 'Master Folio', 1, 1, 1, 901);
