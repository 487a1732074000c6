-- Reservations: a property with two room classes and their rooms, a user, code lists, a guest and
-- a company profile with notes, and the default status of a source.
INSERT INTO users (userID, loginID) VALUES (71, 'reservations');
INSERT INTO property (propertyID, clientID, propertyName, assignRoomsAutomatic) VALUES (300, 30, 'Harbour Inn', 0);
INSERT INTO roomClass (roomClassID, propertyID, roomClassName) VALUES (31, 300, 'King'), (32, 300, 'Queen');
INSERT INTO room (roomID, propertyID, roomClassID, roomNumber, roomSetId) VALUES
    (3101, 300, 31, '101', -1), (3102, 300, 31, '102', -1), (3103, 300, 31, '103', -1), (3104, 300, 31, '104', -1),
    (3105, 300, 31, '105', -1), (3106, 300, 31, '106', -1), (3107, 300, 31, '107', -1), (3108, 300, 31, '108', -1),
    (3201, 300, 32, '201', -1), (3202, 300, 32, '202', -1), (3203, 300, 32, '203', -1);
INSERT INTO billingType (billingTypeID, billingTypeName) VALUES (1, 'Cash'), (2, 'Credit Card');
INSERT INTO marketSegment (marketSegmentID, marketSegmentName) VALUES (1, 'Leisure');
INSERT INTO referral (referralID, referralName) VALUES (1, 'Web');
INSERT INTO sourceDefaultStatus (sourceID, propertyID, statusID) VALUES (5, 300, 2);
INSERT INTO account (accountID, clientID, accountType, accountName, accountFirstName, accountLastName, salutation,
    accountPaymentTypeID, billingTypeID, billingAccountNumber, dateExpiration, taxExempt, specialInstructions,
    marketSegmentValue, referralsValue) VALUES
    (3001, 30, 4, 'Ada Lovelace', 'Ada', 'Lovelace', 'Ms', 1, 1, '', '', 0, 'Late arrival', 1, 1),
    (3002, 30, 1, 'Acme Travel Ltd', NULL, NULL, NULL, 1, 2, '', '12/30', 1, NULL, NULL, NULL);
INSERT INTO accountContact (accountID, contactTypeID, contactFirstName, contactLastName, phoneNumber, email, address1,
    city, countryID, postalCode) VALUES
    (3001, 1, 'Ada', 'Lovelace', '555-0100', 'ada@example.com', '12 St James Sq', 'London', 2, 'SW1'),
    (3001, 2, 'Ada', 'Lovelace', '555-0100', 'ada@example.com', '12 St James Sq', 'London', 2, 'SW1'),
    (3002, 1, 'Bea', 'Booker', '555-0200', 'bea@acme.example', '1 Main St', 'Leeds', 2, 'LS1'),
    (3002, 2, 'Carl', 'Payer', '555-0201', 'ap@acme.example', '1 Main St', 'Leeds', 2, 'LS1');
INSERT INTO notes (entityRefID, entityType, noteTypeID, noteStatusID, note) VALUES
    (3001, 2, 1, 0, 'Prefers a quiet room'), (3001, 2, 2, 0, 'Internal: credit check'), (3001, 2, 5, 1, 'Old request');
