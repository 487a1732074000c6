-- Payment tests (FolioPaymentTests.cs): client 95, property 951, ledger accounts 951x, accounts
-- 960x, payment methods 952x; reservation 95NN has master folio 95NN0 (sub-folio 95NN1), account
-- 960N folio 960N0. Item NNNNNN has itemID e5000000-0000-0000-0000-000000NNNNNN. Reservations 9501
-- and 9502 start with no folio.

INSERT INTO property (propertyID, clientID, townID, propertyName, initialLockDate) VALUES (951, 95, 6, 'Bay Hotel', NULL);

INSERT INTO ledgerAccount (ledgerAccountID, clientID, propertyID, ledgerAccountName, ledgerAccountDescription, ledgerAccountTypeID, isSystem) VALUES
    (9511, 95, 951, 'Room Charge', '', 2, 1),
    (9512, 95, 951, 'Restaurant', 'Restaurant', 1, 0),
    (9513, 95, 951, 'Cash', 'Cash', 3, 0),
    (9514, 95, 951, 'Room Tax', 'Room Tax', 4, 0),
    (9515, 95, 951, 'Account (Travel Agent)', 'Direct Bill - Sunway Travel', 5, 0),
    (9516, 95, 951, 'Service Fee', 'Service Fee', 1, 0),
    (9517, 95, 951, 'Account (Advanced Deposit)', 'Advance Deposit', 5, 0),
    (9518, 95, 951, 'Reservation', 'Reservation', 5, 0);

INSERT INTO tax (propertyID, taxLedgerAccountID, chargeLedgerAccountID, taxValue, isPercent) VALUES (951, 9514, 9511, 10, 1);

INSERT INTO account (accountID, clientID, accountType, accountName, accountPaymentTypeID) VALUES
    (9601, 95, 5, 'Sunway Travel', 3),
    (9602, 95, 1, 'Deposit Ledger', 0),
    (9603, 95, 1, 'House', 0),
    (9604, 95, 1, 'Restaurant Ledger', 0);

INSERT INTO paymentMethod (paymentID, clientID, propertyID, accountID, roomID, ledgerAccountID, paymentReferenceID) VALUES
    (9521, 95, 951, NULL, NULL, 9513, NULL),
    (9522, 95, NULL, 9601, NULL, 9515, '9601');

INSERT INTO folio (folioID, reservationID, accountID, folioName, folioDescription, folioTypeID, folioStatusID, isDefault,
                    propertyID, transAccountRefID, chargeRoutingOption) VALUES
    (95030, 9503, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (95040, 9504, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (95050, 9505, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (95060, 9506, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (95061, 9506, NULL, 'Extras', 'Extras', 1, 1, 0, 951, NULL, NULL),
    (95070, 9507, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (95080, 9508, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (95090, 9509, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (95100, 9510, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (95101, 9510, NULL, 'Extras', 'Extras', 1, 1, 0, 951, NULL, NULL),
    (95110, 9511, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (95111, 9511, NULL, 'Sunway Travel', 'Routed to the agent', 1, 1, 0, 951, 9601, 'RoomAndTax'),
    (96010, NULL, 9601, 'Account-Master', 'Account-Master', 2, 1, 1, 951, NULL, NULL),
    (96020, NULL, 9602, 'Account-Master', 'Account-Master', 2, 1, 1, 951, NULL, NULL),
    (96030, NULL, 9603, 'Account-Master', 'Account-Master', 2, 1, 1, 951, NULL, NULL),
    (96040, NULL, 9604, 'Account-Master', 'Account-Master', 2, 1, 1, 951, NULL, NULL);

INSERT INTO folioItem (transactionID, itemID, folioID, isMaster, parentItemID, ParentPaymentItemID, dateEffective, ledgerAccountID,
                         ledgerAccountName, ledgerAccountTypeID, displayCaption, roomID, roomNumber, propertyID, reservationID,
                         referenceId, referenceTypeId, amount, transactionStatusID, isTaxable, dateAudited, dateStatement,
                         dateCommission, dateInsert) VALUES
    (950301, 'e5000000-0000-0000-0000-000000950301', 95030, 1, NULL, NULL, '2026-04-01', 9512, 'Restaurant', 1, 'Dinner', 101, '101', 951, 9503, NULL, NULL, 40, 2, 0, NULL, NULL, NULL, '2026-04-01'),
    (950401, 'e5000000-0000-0000-0000-000000950401', 95040, 1, NULL, NULL, '2026-04-01', 9512, 'Restaurant', 1, 'Lunch', 101, '101', 951, 9504, NULL, NULL, 25, 2, 0, NULL, NULL, NULL, '2026-04-01'),
    (950501, 'e5000000-0000-0000-0000-000000950501', 95050, 1, NULL, NULL, '2026-04-01', 9511, 'Room Charge', 2, 'Rack Rate', 101, '101', 951, 9505, NULL, NULL, 100, 2, 1, NULL, NULL, NULL, '2026-04-01'),
    (950502, 'e5000000-0000-0000-0000-000000950501', 95050, 0, NULL, NULL, '2026-04-01', 9514, 'Room Tax', 4, 'Room Tax', 101, '101', 951, 9505, NULL, NULL, 10, 2, 1, NULL, NULL, NULL, '2026-04-01'),
    (950601, 'e5000000-0000-0000-0000-000000950601', 95060, 1, NULL, NULL, '2026-03-20', 9513, 'Cash', 3, 'Deposit', 101, '101', 951, 9506, NULL, NULL, -100, 2, 0, NULL, NULL, NULL, '2026-03-20'),
    (950602, 'e5000000-0000-0000-0000-000000950602', 95060, 1, NULL, 'e5000000-0000-0000-0000-000000950601', '2026-04-01', 9512, 'Restaurant', 1, 'Dinner', 101, '101', 951, 9506, NULL, NULL, 30, 2, 0, NULL, NULL, NULL, '2026-04-01'),
    (960201, 'e5000000-0000-0000-0000-000000960201', 96020, 1, 'e5000000-0000-0000-0000-000000950602', NULL, '2026-04-01', 9517, 'Account (Advanced Deposit)', 5, 'Deposit used', NULL, NULL, 951, NULL, 95060, 3, -30, 2, 0, NULL, NULL, NULL, '2026-04-01'),
    (950701, 'e5000000-0000-0000-0000-000000950701', 95070, 1, NULL, NULL, '2026-04-01', 9511, 'Room Charge', 2, 'Rack Rate', 101, '101', 951, 9507, NULL, NULL, 100, 2, 0, NULL, NULL, NULL, '2026-04-01'),
    (950702, 'e5000000-0000-0000-0000-000000950702', 95070, 1, NULL, NULL, '2026-04-02', 9511, 'Room Charge', 2, 'Rack Rate', 101, '101', 951, 9507, NULL, NULL, 100, 2, 0, NULL, NULL, NULL, '2026-04-02'),
    (950703, 'e5000000-0000-0000-0000-000000950703', 95070, 1, NULL, NULL, '2026-04-02', 9512, 'Restaurant', 1, 'Lunch', 101, '101', 951, 9507, NULL, NULL, 15, 2, 0, NULL, NULL, NULL, '2026-04-02'),
    (950704, 'e5000000-0000-0000-0000-000000950704', 95070, 1, NULL, NULL, '2026-04-02', 9516, 'Service Fee', 1, 'Service Fee', 101, '101', 951, 9507, NULL, NULL, 5, 2, 0, NULL, NULL, NULL, '2026-04-02'),
    (950705, 'e5000000-0000-0000-0000-000000950705', 95070, 1, NULL, NULL, '2026-04-03', 9513, 'Cash', 3, 'Cash', 101, '101', 951, 9507, NULL, NULL, -20, 2, 0, NULL, NULL, NULL, '2026-04-03'),
    (960301, 'e5000000-0000-0000-0000-000000960301', 96030, 1, 'e5000000-0000-0000-0000-000000950701', NULL, '2026-04-01', 9518, 'Reservation', 5, 'From Res 9507', NULL, NULL, 951, NULL, 95070, 3, 100, 2, 0, NULL, NULL, NULL, '2026-04-01'),
    (950801, 'e5000000-0000-0000-0000-000000950801', 95080, 1, NULL, NULL, '2026-04-01', 9512, 'Restaurant', 1, 'Check 12', 101, '101', 951, 9508, NULL, NULL, 12, 2, 0, NULL, NULL, NULL, '2026-04-01'),
    (960401, 'e5000000-0000-0000-0000-000000960401', 96040, 1, 'e5000000-0000-0000-0000-000000950801', NULL, '2026-04-01', 9518, 'Reservation', 5, 'Check 12 of Res 9508', NULL, NULL, 951, NULL, 95080, 3, 12, 2, 0, NULL, NULL, NULL, '2026-04-01'),
    (950901, 'e5000000-0000-0000-0000-000000950901', 95090, 1, NULL, NULL, '2026-04-01', 9511, 'Room Charge', 2, 'Rack Rate', 101, '101', 951, 9509, NULL, NULL, 100, 2, 0, '2026-04-02', NULL, NULL, '2026-04-01'),
    (950902, 'e5000000-0000-0000-0000-000000950902', 95090, 1, NULL, NULL, '2026-04-02', 9511, 'Room Charge', 2, 'Rack Rate', 101, '101', 951, 9509, NULL, NULL, 100, 2, 0, NULL, NULL, NULL, '2026-04-02'),
    (950903, 'e5000000-0000-0000-0000-000000950903', 95090, 1, NULL, NULL, '2026-04-02', 9512, 'Restaurant', 1, 'Lunch', 101, '101', 951, 9509, NULL, NULL, 15, 2, 0, NULL, '2026-04-05', NULL, '2026-04-02'),
    (950904, 'e5000000-0000-0000-0000-000000950904', 95090, 1, NULL, NULL, '2026-04-03', 9512, 'Restaurant', 1, 'Dinner', 101, '101', 951, 9509, NULL, NULL, 35, 2, 0, NULL, NULL, '2026-04-05', '2026-04-03'),
    (950905, 'e5000000-0000-0000-0000-000000950905', 95090, 1, NULL, NULL, '2026-04-03', 9512, 'Restaurant', 1, 'Bar', 101, '101', 951, 9509, NULL, NULL, 8, 2, 0, NULL, NULL, NULL, '2026-04-03'),
    (951001, 'e5000000-0000-0000-0000-000000951001', 95100, 1, NULL, NULL, '2026-04-01', 9512, 'Restaurant', 1, 'Dinner', 101, '101', 951, 9510, NULL, NULL, 60, 2, 0, NULL, NULL, NULL, '2026-04-01'),
    (951002, 'e5000000-0000-0000-0000-000000951002', 95100, 1, NULL, NULL, '2026-04-02', 9513, 'Cash', 3, 'Cash', 101, '101', 951, 9510, NULL, NULL, -60, 2, 0, NULL, NULL, NULL, '2026-04-02');

INSERT INTO cardAuthorisation (folioID, itemID, propertyID, authType, amount, statusID, dateAuthorised) VALUES
    (95100, 'e5000000-0000-0000-0000-000000951002', 951, 2, 60, 1, '2026-04-01'),
    (95101, 'e5000000-0000-0000-0000-000000951011', 951, 1, 25, 1, '2026-04-01');
