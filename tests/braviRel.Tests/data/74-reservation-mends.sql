-- Reservation and rate-engine mends.
-- Reservation 8400001 at property 300 (data/20-reservation.sql), with its master folio, whose only
-- night was dropped.
INSERT INTO reservation (reservationID, confirmationNumber, statusID, clientID, propertyID, guestFirstName, guestLastName,
    dateStart, dateEnd) VALUES
    (8400001, '8400001', 1, 30, 300, 'Nell', 'Nonights', '2031-05-20', '2031-05-21');
INSERT INTO roomAssignment (roomAssignmentID, reservationID, dateEffective, roomID, roomClassID, propertyID, statusID, isExcluded) VALUES
    (8400001, 8400001, '2031-05-20', 3101, 31, 300, 2, 1);
INSERT INTO reservationContact (reservationID, contactTypeID, contactFirstName) VALUES
    (8400001, 1, 'Nell'), (8400001, 2, 'Nell');
INSERT INTO folio (folioID, reservationID, folioName, folioDescription, folioTypeID, isDefault, propertyID) VALUES
    (8400001, 8400001, 'Master', 'Master Folio', 1, 1, 300);

-- Plan 4007's rate 4071 (data/40-rates.sql, the parent of plan 4001's derived rates 4012 and 4013)
-- has an override on 2026-03-20 with 12.50 for each adult beyond the rate's two.
INSERT INTO rateOverride (rateOverrideID, clientID, propertyID, roomClassID, ratePlanID, dateEffective, baseRate, adultAdditional) VALUES
    (8400001, 40, 40, 40, 4007, '2026-03-20', 100.00, 12.50);
