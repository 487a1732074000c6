-- Rates for RateEngineTests: client 40, property 40, room class 40; one plan a test.
INSERT INTO ratePlan (ratePlanID, clientID, ratePlanDesc) VALUES
    (4001, 40, 'Engine'), (4002, 40, 'Cheaper'), (4003, 40, 'Weekend'), (4004, 40, 'Three nights'),
    (4005, 40, 'Override'), (4007, 40, 'Parent');

INSERT INTO rate (rateID, clientID, propertyID, ratePlanID, roomClassID, rateDisplayName, rateInterval, amount,
                  derivedFromRateID, derivedOffsetAmount, derivedIsPercent) VALUES
    (4011, 40, 40, 4001, 40, 'Engine rack', 1, 120.00, NULL, 0, 0),
    (4071, 40, 40, 4007, 40, 'Parent rack', 1, 100.00, NULL, 0, 0),
    (4012, 40, 40, 4001, 40, 'Engine 90 percent', 1, 0, 4071, 90.00, 1),
    (4013, 40, 40, 4001, 40, 'Engine less 5', 1, 0, 4071, -5.00, 0),
    (4021, 40, 40, 4002, 40, 'Cheaper rack', 1, 100.00, NULL, 0, 0),
    (4022, 40, 40, 4002, 40, 'Cheaper Tuesday', 1, 80.00, NULL, 0, 0),
    (4031, 40, 40, 4003, 40, 'Weekend rack', 1, 100.00, NULL, 0, 0),
    (4032, 40, 40, 4003, 40, 'Weekend only', 1, 60.00, NULL, 0, 0),
    (4041, 40, 40, 4004, 40, 'Three nights', 3, 270.00, NULL, 0, 0),
    (4042, 40, 40, 4004, 40, 'Three nights single', 1, 150.00, NULL, 0, 0),
    (4051, 40, 40, 4005, 40, 'Override rack', 1, 100.00, NULL, 0, 0);

INSERT INTO rateSeason (rateID, propertyID, name, dateStart, dateEnd) VALUES
    (4011, 40, '2026', '2026-01-01', '2026-12-31'), (4071, 40, '2026', '2026-01-01', '2026-12-31'),
    (4012, 40, '2026', '2026-01-01', '2026-12-31'), (4013, 40, '2026', '2026-01-01', '2026-12-31'),
    (4021, 40, '2026', '2026-01-01', '2026-12-31'), (4022, 40, 'One Tuesday', '2026-03-03', '2026-03-03'),
    (4031, 40, '2026', '2026-01-01', '2026-12-31'),
    (4041, 40, '2026', '2026-01-01', '2026-12-31'), (4042, 40, '2026', '2026-01-01', '2026-12-31'),
    (4051, 40, '2026', '2026-01-01', '2026-12-31');
INSERT INTO rateSeason (rateID, propertyID, name, dateStart, dateEnd, daySunday, dayMonday, dayTuesday,
                        dayWednesday, dayThursday, dayFriday, daySaturday, status) VALUES
    (4032, 40, 'Weekends', '2026-01-01', '2026-12-31', 1, 0, 0, 0, 0, 0, 1, 65);

INSERT INTO rateOverride (clientID, propertyID, roomClassID, ratePlanID, dateEffective, baseRate) VALUES
    (40, 40, 40, 4005, '2026-03-03', 150.00);
INSERT INTO rateOverride (clientID, propertyID, roomClassID, ratePlanID, dateEffective, baseRate, adultAdditional) VALUES
    (40, 40, 40, 4005, '2026-03-10', 99.00, 12.50);

-- Stays priced and extended by RateEngineTests: property 41 of client 30 (the client the
-- reservation tests give SessionData), Double rooms (class 41) and Twin rooms (class 42), a 10%
-- tax on room charges, and plans 4101 (nightly rates and, for some nights, overrides), 4103 (a
-- package: breakfast at 15 an adult) and 4104 (a monthly rate for long stays, 100 a night for part
-- of a month). Room 4103 is taken on 2032-03-05 by reservation 4199.
INSERT INTO property (propertyID, clientID, propertyName, assignRoomsAutomatic) VALUES (41, 30, 'Rate Lodge', 0);
INSERT INTO roomClass (roomClassID, propertyID, roomClassName) VALUES (41, 41, 'Double'), (42, 41, 'Twin');
INSERT INTO room (roomID, propertyID, roomClassID, roomNumber) VALUES
    (4101, 41, 41, '11'), (4102, 41, 41, '12'), (4103, 41, 41, '13'), (4201, 41, 42, '21');
INSERT INTO ledgerAccount (ledgerAccountID, clientID, propertyID, ledgerAccountName, ledgerAccountTypeID, isSystem) VALUES
    (4100, 30, 41, 'Room Charge', 2, 1), (4104, 30, 41, 'Room Tax', 4, 0), (4105, 30, 41, 'Breakfast', 1, 0);
INSERT INTO tax (propertyID, taxLedgerAccountID, chargeLedgerAccountID, taxValue, isPercent) VALUES (41, 4104, 4100, 10, 1);
INSERT INTO ratePlan (ratePlanID, clientID, ratePlanDesc) VALUES (4101, 30, 'Lodge rack'), (4103, 30, 'Lodge breakfast'), (4104, 30, 'Lodge monthly');
INSERT INTO rate (rateID, clientID, propertyID, ratePlanID, roomClassID, rateDisplayName, rateInterval, amount,
                  componentAmount, packageID, isProrated, proRateAmount) VALUES
    (4111, 30, 41, 4101, 41, 'Double rack', 1, 100.00, 0, NULL, 0, 0),
    (4112, 30, 41, 4101, 42, 'Twin rack', 1, 80.00, 0, NULL, 0, 0),
    (4131, 30, 41, 4103, 41, 'Double and breakfast', 1, 100.00, 30.00, 41, 0, 0),
    (4141, 30, 41, 4104, 41, 'Double monthly', 1, 3100.00, 0, NULL, 1, 100.00);
INSERT INTO rateSeason (rateID, propertyID, name, dateStart, dateEnd) VALUES
    (4111, 41, '2032', '2032-01-01', '2032-12-31'), (4112, 41, '2032', '2032-01-01', '2032-12-31'),
    (4131, 41, '2032', '2032-01-01', '2032-12-31'), (4141, 41, '2032', '2032-01-01', '2032-12-31');
INSERT INTO rateOverride (clientID, propertyID, roomClassID, ratePlanID, dateEffective, baseRate) VALUES
    (30, 41, 41, 4101, '2032-04-01', 90.00), (30, 41, 41, 4101, '2032-04-02', 90.00), (30, 41, 41, 4101, '2032-04-03', 95.00),
    (30, 41, 41, 4101, '2032-04-11', 90.00), (30, 41, 41, 4101, '2032-04-21', 75.00);
INSERT INTO packageComponent (packageID, ledgerAccountID, componentName, amount, chargeBasis) VALUES (41, 4105, 'Breakfast', 15.00, 2);
INSERT INTO reservation (reservationID, statusID, clientID, propertyID, dateStart, dateEnd) VALUES
    (4199, 1, 30, 41, '2032-03-05', '2032-03-06');
INSERT INTO roomAssignment (reservationID, dateEffective, roomID, roomClassID, propertyID, statusID) VALUES
    (4199, '2032-03-05', 4103, 41, 41, 1);
