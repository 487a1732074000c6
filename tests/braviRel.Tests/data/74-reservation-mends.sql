-- Reservation and rate-engine mends.
-- Plan 4007's rate 4071 (data/40-rates.sql, the parent of plan 4001's derived rates 4012 and 4013)
-- has an override on 2026-03-20 with 12.50 for each adult beyond the rate's two.
INSERT INTO rateOverride (rateOverrideID, clientID, propertyID, roomClassID, ratePlanID, dateEffective, baseRate, adultAdditional) VALUES
    (8400001, 40, 40, 40, 4007, '2026-03-20', 100.00, 12.50);
