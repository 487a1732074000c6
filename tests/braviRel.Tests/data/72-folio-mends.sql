-- Folio mends (RoomChargeTests.cs, FolioPaymentTests.cs). Plan 8200000 of client 16 at property
-- 1601: three monthly rates for room class 161 over 2026, the cheapest (8200002) with no package
-- between two dearer ones with parking (package 163). Reservation 8200000 at property 951: a
-- settled master folio 8200000 and a sub-folio 8200001 that still owes a lunch of 25, each with a
-- card authorisation.

INSERT INTO ratePlan (ratePlanID, clientID, ratePlanDesc) VALUES (8200000, 16, 'Long stay choice');

INSERT INTO rate (rateID, clientID, propertyID, ratePlanID, roomClassID, rateDisplayName, rateInterval, amount, componentAmount,
                  isProrated, proRateAmount, proRatedComponentAmount, packageID, derivedFromRateID, derivedOffsetAmount, derivedIsPercent) VALUES
    (8200001, 16, 1601, 8200000, 161, 'Monthly with parking', 30, 3100, 0, 0, 0, 0, 163, NULL, 0, 0),
    (8200002, 16, 1601, 8200000, 161, 'Monthly', 30, 2900, 0, 0, 0, 0, NULL, NULL, 0, 0),
    (8200003, 16, 1601, 8200000, 161, 'Monthly with parking', 30, 3000, 0, 0, 0, 0, 163, NULL, 0, 0);
INSERT INTO rateSeason (rateID, propertyID, name, dateStart, dateEnd) VALUES
    (8200001, 1601, '2026', '2026-01-01', '2026-12-31'), (8200002, 1601, '2026', '2026-01-01', '2026-12-31'),
    (8200003, 1601, '2026', '2026-01-01', '2026-12-31');

INSERT INTO folio (folioID, reservationID, accountID, folioName, folioDescription, folioTypeID, folioStatusID, isDefault,
                    propertyID, transAccountRefID, chargeRoutingOption) VALUES
    (8200000, 8200000, NULL, 'Master', 'Master Folio', 1, 1, 1, 951, NULL, NULL),
    (8200001, 8200000, NULL, 'Extras', 'Extras', 1, 1, 0, 951, NULL, NULL);

INSERT INTO folioItem (transactionID, itemID, folioID, isMaster, parentItemID, ParentPaymentItemID, dateEffective, ledgerAccountID,
                         ledgerAccountName, ledgerAccountTypeID, displayCaption, roomID, roomNumber, propertyID, reservationID,
                         referenceId, referenceTypeId, amount, transactionStatusID, isTaxable, dateAudited, dateStatement,
                         dateCommission, dateInsert) VALUES
    (8200001, '82000000-0000-0000-0000-000008200001', 8200001, 1, NULL, NULL, '2026-04-02', 9512, 'Restaurant', 1, 'Lunch', 101, '101', 951, 8200000, NULL, NULL, 25, 2, 0, NULL, NULL, NULL, '2026-04-02');

INSERT INTO cardAuthorisation (folioID, itemID, propertyID, authType, amount, statusID, dateAuthorised) VALUES
    (8200000, '82000000-0000-0000-0000-000008200002', 951, 2, 60, 1, '2026-04-01'),
    (8200001, '82000000-0000-0000-0000-000008200003', 951, 1, 25, 1, '2026-04-01');
