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
