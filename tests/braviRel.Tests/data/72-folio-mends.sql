-- Folio mends (RoomChargeTests.cs, FolioPaymentTests.cs). Plan 8200000 of client 16 at property
-- 1601: three monthly rates for room class 161 over 2026, the cheapest (8200002) with no package
-- between two dearer ones with parking (package 163).

INSERT INTO ratePlan (ratePlanID, clientID, ratePlanDesc) VALUES (8200000, 16, 'Long stay choice');

INSERT INTO rate (rateID, clientID, propertyID, ratePlanID, roomClassID, rateDisplayName, rateInterval, amount, componentAmount,
                  isProrated, proRateAmount, proRatedComponentAmount, packageID, derivedFromRateID, derivedOffsetAmount, derivedIsPercent) VALUES
    (8200001, 16, 1601, 8200000, 161, 'Monthly with parking', 30, 3100, 0, 0, 0, 0, 163, NULL, 0, 0),
    (8200002, 16, 1601, 8200000, 161, 'Monthly', 30, 2900, 0, 0, 0, 0, NULL, NULL, 0, 0),
    (8200003, 16, 1601, 8200000, 161, 'Monthly with parking', 30, 3000, 0, 0, 0, 0, 163, NULL, 0, 0);
INSERT INTO rateSeason (rateID, propertyID, name, dateStart, dateEnd) VALUES
    (8200001, 1601, '2026', '2026-01-01', '2026-12-31'), (8200002, 1601, '2026', '2026-01-01', '2026-12-31'),
    (8200003, 1601, '2026', '2026-01-01', '2026-12-31');
