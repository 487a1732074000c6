-- PBX and POS interfaces (AdapterTests): property 601 has rooms mapped to stations, a maid-code
-- mapping, a call type and a house account; property 602 has the PBX interface at 127.0.0.1.
INSERT INTO interfaceRoomMapping (propertyID, roomID, roomNumber, stationID) VALUES
    (601, 6011, '101', '2101');
INSERT INTO interfaceEventMapping (propertyID, deviceInterface, sysReferenceType, interfaceValue, mappedValue) VALUES
    (601, 1, 1, 2, '4');
INSERT INTO callType (callTypeValue, callTypeDescription) VALUES ('L', 'Local');
INSERT INTO propertyHouseAccount (propertyID, clientID, accountID) VALUES (601, 1, 6050);
INSERT INTO propertyInterfacePreferences (propertyID, pbxIpAddress) VALUES (602, '127.0.0.1');
