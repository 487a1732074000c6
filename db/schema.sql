-- braviRel's database, for MariaDB (standing in for SQL Server, see stubs/SqlServer).
-- Only the tables and stored procedures that the library's jobs call, in their plainest working
-- form, with the parameter names the C# sends and the column names it reads. A parameter the
-- caller leaves out arrives as NULL. Values are always passed as parameters.
-- Loaded into a fresh database by .ci/run and the README's commands.

SET NAMES utf8mb4;
DELIMITER //

-- ==== Travel-agent and unit-owner items =========================================================

-- ==== Properties, ledger accounts and taxes =====================================================

-- ==== Folios and folio items ===================================================================

-- ==== Payments, transfers, voids and authorisations =============================================

-- ==== Room charges, packages and lock dates ====================================================

-- ==== Reservations, rooms and accounts =========================================================

-- ==== Reservation look-ups: availability, credit limit, exemption, keys, CRS, addresses ========

-- ==== Rates ====================================================================================

-- Rate plans: the plans a stay is booked under (574 is the ad hoc plan).
CREATE TABLE ratePlan (
    ratePlanID INT NOT NULL PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    ratePlanDesc VARCHAR(100) NOT NULL
)//

-- A rate of a plan for a room class. amount prices rateInterval nights for up to maxAdults adults
-- and maxPersons guests; each adult beyond adds adultAdditional, each other guest beyond
-- childAdditional. componentAmount is the package's share of the price. A prorated rate charges
-- proRateAmount (+ proRatedComponentAmount) a night for nights past its interval. A derived rate
-- (derivedFromRateID set) is priced from its parent rate: derivedOffsetAmount percent of it when
-- derivedIsPercent, else the parent's price plus derivedOffsetAmount. A rate with a promoCode is
-- offered only for that code.
CREATE TABLE rate (
    rateID INT NOT NULL PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    propertyID INT NOT NULL,
    ratePlanID INT NOT NULL,
    roomClassID INT NOT NULL,
    rateDisplayName VARCHAR(100) NOT NULL,
    rateInterval INT NOT NULL DEFAULT 1,
    amount DECIMAL(12,2) NOT NULL DEFAULT 0,
    maxAdults INT NOT NULL DEFAULT 2,
    maxPersons INT NOT NULL DEFAULT 4,
    adultAdditional DECIMAL(12,2) NOT NULL DEFAULT 0,
    childAdditional DECIMAL(12,2) NOT NULL DEFAULT 0,
    componentAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    isProrated TINYINT(1) NOT NULL DEFAULT 0,
    proRateAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    proRatedComponentAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    lowestRate TINYINT(1) NOT NULL DEFAULT 0,
    packageID INT NULL,
    promoCode VARCHAR(50) NULL,
    derivedFromRateID INT NULL,
    derivedOffsetAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    derivedIsPercent TINYINT(1) NOT NULL DEFAULT 0
)//

-- When a rate is sold: dateStart to dateEnd (nights, inclusive) on the weekdays marked.
-- status is the weekdays as bits (127 = every day).
CREATE TABLE rateSeason (
    rateSeasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    rateID INT NOT NULL,
    propertyID INT NOT NULL,
    name VARCHAR(100) NOT NULL,
    dateStart DATE NOT NULL,
    dateEnd DATE NOT NULL,
    daySunday TINYINT(1) NOT NULL DEFAULT 1,
    dayMonday TINYINT(1) NOT NULL DEFAULT 1,
    dayTuesday TINYINT(1) NOT NULL DEFAULT 1,
    dayWednesday TINYINT(1) NOT NULL DEFAULT 1,
    dayThursday TINYINT(1) NOT NULL DEFAULT 1,
    dayFriday TINYINT(1) NOT NULL DEFAULT 1,
    daySaturday TINYINT(1) NOT NULL DEFAULT 1,
    active INT NOT NULL DEFAULT 1,
    status INT NOT NULL DEFAULT 127,
    description VARCHAR(100) NOT NULL DEFAULT 'Active'
)//

-- A plan's price for a room class on one night, set by hand over the rates: baseRate for the
-- rate's included guests, adultAdditional and childAdditional for each guest beyond.
CREATE TABLE rateOverride (
    rateOverrideID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    propertyID INT NOT NULL,
    roomClassID INT NOT NULL,
    ratePlanID INT NOT NULL,
    dateEffective DATE NOT NULL,
    baseRate DECIMAL(12,2) NOT NULL,
    adultAdditional DECIMAL(12,2) NOT NULL DEFAULT 0,
    childAdditional DECIMAL(12,2) NOT NULL DEFAULT 0
)//

-- Defined by the properties section; here only so this section loads on its own.
CREATE TABLE IF NOT EXISTS ledgerAccount (
    ledgerAccountID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    propertyID INT NOT NULL,
    ledgerAccountName VARCHAR(100) NOT NULL,
    ledgerAccountTypeID INT NOT NULL
)//

-- The plan's own rates (not derived ones) with an active season in the stay, one row a rate, in
-- the columns RateEngine and the folio read. effectiveAmount is the interval's price for the
-- party, components included. -1 or NULL for a plan, client, property or room class means any;
-- sourceID, townID, roomID and FolioItemDate do not narrow the rates.
CREATE PROCEDURE get_inventory_rates(IN adults INT, IN persons INT, IN dateArrived DATETIME, IN dateDeparted DATETIME,
    IN sourceID INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT, IN roomID INT,
    IN FolioItemDate DATETIME, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT r.rateID AS rateId, r.rateDisplayName, r.ratePlanID, r.roomClassID, r.propertyID, r.rateInterval, r.amount,
           CAST(r.amount + GREATEST(adults - r.maxAdults, 0) * r.adultAdditional
                + GREATEST(persons - r.maxPersons - GREATEST(adults - r.maxAdults, 0), 0) * r.childAdditional
                + r.componentAmount AS DECIMAL(12,2)) AS effectiveAmount,
           CAST(r.proRateAmount + r.proRatedComponentAmount AS DECIMAL(12,2)) AS effectiveProrateAmount,
           r.proRateAmount, r.componentAmount, r.proRatedComponentAmount, r.maxAdults, r.maxPersons,
           r.isProrated, r.lowestRate, r.packageID, CAST(0 AS INT) AS derivedrateId
    FROM rate r
    WHERE r.derivedFromRateID IS NULL
      AND (ratePlanID IS NULL OR ratePlanID = -1 OR r.ratePlanID = ratePlanID)
      AND (clientID IS NULL OR clientID = -1 OR r.clientID = clientID)
      AND (propertyID IS NULL OR propertyID = -1 OR r.propertyID = propertyID)
      AND (roomClassID IS NULL OR roomClassID = -1 OR r.roomClassID = roomClassID)
      AND (r.promoCode IS NULL OR r.promoCode = ratePromoCode)
      AND EXISTS (SELECT 1 FROM rateSeason s WHERE s.rateID = r.rateID AND s.active = 1
                  AND s.dateStart < dateDeparted AND s.dateEnd >= DATE(dateArrived))
    ORDER BY r.rateID;
END//

-- The same rates as get_inventory_rates, one row for each of a rate's active seasons in the stay
-- (SeasonStartDate, SeasonEndDate), for a long stay priced season by season.
CREATE PROCEDURE get_monthly_inventory_rates(IN adults INT, IN persons INT, IN dateArrived DATETIME, IN dateDeparted DATETIME,
    IN sourceID INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT, IN roomID INT,
    IN FolioItemDate DATETIME, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT r.rateID AS rateId, r.rateDisplayName, r.ratePlanID, r.roomClassID AS roomClassId, r.propertyID, r.rateInterval, r.amount,
           CAST(r.amount + GREATEST(adults - r.maxAdults, 0) * r.adultAdditional
                + GREATEST(persons - r.maxPersons - GREATEST(adults - r.maxAdults, 0), 0) * r.childAdditional
                + r.componentAmount AS DECIMAL(12,2)) AS effectiveAmount,
           CAST(r.proRateAmount + r.proRatedComponentAmount AS DECIMAL(12,2)) AS effectiveProrateAmount,
           r.proRateAmount, r.componentAmount, r.proRatedComponentAmount, r.maxAdults, r.maxPersons,
           r.isProrated, r.lowestRate, r.packageID, CAST(0 AS INT) AS derivedrateId,
           s.dateStart AS SeasonStartDate, s.dateEnd AS SeasonEndDate
    FROM rate r
    JOIN rateSeason s ON s.rateID = r.rateID AND s.active = 1
         AND s.dateStart < dateDeparted AND s.dateEnd >= DATE(dateArrived)
    WHERE r.derivedFromRateID IS NULL
      AND (ratePlanID IS NULL OR ratePlanID = -1 OR r.ratePlanID = ratePlanID)
      AND (clientID IS NULL OR clientID = -1 OR r.clientID = clientID)
      AND (propertyID IS NULL OR propertyID = -1 OR r.propertyID = propertyID)
      AND (roomClassID IS NULL OR roomClassID = -1 OR r.roomClassID = roomClassID)
      AND (r.promoCode IS NULL OR r.promoCode = ratePromoCode)
    ORDER BY r.rateID, s.dateStart;
END//

-- The plan's derived rates in the columns of get_inventory_rates: rateId is the parent rate
-- (whose seasons and interval apply), derivedrateId the derived rate (whose own seasons must
-- also hold). The parent's price for the party (and nightly prorate, if prorated) is scaled or
-- moved by the derived rate's offset; the parent's components are added unchanged.
CREATE PROCEDURE get_derived_rates(IN adults INT, IN persons INT, IN dateArrived DATETIME, IN dateDeparted DATETIME,
    IN sourceID INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT, IN roomID INT,
    IN FolioItemDate DATETIME, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT x.rateId, x.rateDisplayName, x.ratePlanID, x.roomClassID, x.propertyID, x.rateInterval, x.amount,
           CAST(IF(x.derivedIsPercent, x.partyAmount * x.derivedOffsetAmount / 100, x.partyAmount + x.derivedOffsetAmount)
                + x.componentAmount AS DECIMAL(12,2)) AS effectiveAmount,
           CAST(IF(NOT x.isProrated, x.proRateAmount,
                   IF(x.derivedIsPercent, x.proRateAmount * x.derivedOffsetAmount / 100, x.proRateAmount + x.derivedOffsetAmount))
                + x.proRatedComponentAmount AS DECIMAL(12,2)) AS effectiveProrateAmount,
           x.proRateAmount, x.componentAmount, x.proRatedComponentAmount, x.maxAdults, x.maxPersons,
           x.isProrated, x.lowestRate, x.packageID, CAST(x.derivedRateID AS INT) AS derivedrateId
    FROM (SELECT p.rateID AS rateId, d.rateDisplayName, d.ratePlanID, d.roomClassID, d.propertyID, p.rateInterval, p.amount,
                 p.amount + GREATEST(adults - p.maxAdults, 0) * p.adultAdditional
                 + GREATEST(persons - p.maxPersons - GREATEST(adults - p.maxAdults, 0), 0) * p.childAdditional AS partyAmount,
                 p.proRateAmount, p.componentAmount, p.proRatedComponentAmount, p.maxAdults, p.maxPersons,
                 p.isProrated, d.lowestRate, d.packageID, d.rateID AS derivedRateID, d.derivedIsPercent, d.derivedOffsetAmount
          FROM rate d
          JOIN rate p ON p.rateID = d.derivedFromRateID
          WHERE (ratePlanID IS NULL OR ratePlanID = -1 OR d.ratePlanID = ratePlanID)
            AND (clientID IS NULL OR clientID = -1 OR d.clientID = clientID)
            AND (propertyID IS NULL OR propertyID = -1 OR d.propertyID = propertyID)
            AND (roomClassID IS NULL OR roomClassID = -1 OR d.roomClassID = roomClassID)
            AND (d.promoCode IS NULL OR d.promoCode = ratePromoCode)
            AND EXISTS (SELECT 1 FROM rateSeason s WHERE s.rateID = d.rateID AND s.active = 1
                        AND s.dateStart < dateDeparted AND s.dateEnd >= DATE(dateArrived))
            AND EXISTS (SELECT 1 FROM rateSeason s WHERE s.rateID = p.rateID AND s.active = 1
                        AND s.dateStart < dateDeparted AND s.dateEnd >= DATE(dateArrived))) x
    ORDER BY x.derivedRateID, x.rateId;
END//

-- The plan's rate overrides for the nights dateStart to dateEnd (departure), one row a night:
-- rateID -1 (an override is no rate), amount the base rate, dateStay the night.
CREATE PROCEDURE get_rateOverride_rates(IN clientID INT, IN propertyID INT, IN roomClassID INT, IN sourceID INT,
    IN dateStart DATETIME, IN dateEnd DATETIME, IN adults INT, IN persons INT, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT CAST(-1 AS INT) AS rateID, o.baseRate AS amount, o.dateEffective AS dateStay, o.rateOverrideID
    FROM rateOverride o
    WHERE o.ratePlanID = ratePlanID
      AND (clientID IS NULL OR clientID = -1 OR o.clientID = clientID)
      AND (propertyID IS NULL OR propertyID = -1 OR o.propertyID = propertyID)
      AND (roomClassID IS NULL OR roomClassID = -1 OR o.roomClassID = roomClassID)
      AND o.dateEffective >= DATE(dateStart) AND o.dateEffective < dateEnd
    ORDER BY o.dateEffective;
END//

-- The same overrides with their per-guest amounts, for RateEngine to price a rate's nights from.
CREATE PROCEDURE Get_RateOverride_Rates_V1(IN clientID INT, IN propertyID INT, IN roomClassID INT, IN sourceID INT,
    IN dateStart DATETIME, IN dateEnd DATETIME, IN adults INT, IN persons INT, IN ratePlanID INT)
BEGIN
    SELECT o.rateOverrideID AS RateOverrideId, o.ratePlanID AS RatePlanID, o.dateEffective AS DateEffective,
           o.baseRate AS BaseRate, o.adultAdditional AS AdultAdditional, o.childAdditional AS ChildAdditional
    FROM rateOverride o
    WHERE o.ratePlanID = ratePlanID
      AND (clientID IS NULL OR clientID = -1 OR o.clientID = clientID)
      AND (propertyID IS NULL OR propertyID = -1 OR o.propertyID = propertyID)
      AND (roomClassID IS NULL OR roomClassID = -1 OR o.roomClassID = roomClassID)
      AND o.dateEffective >= DATE(dateStart) AND o.dateEffective < dateEnd
    ORDER BY o.dateEffective;
END//

-- One rate: its name, plan, interval and package, and for a derived rate its offset and the plan
-- of the rate it derives from (derivedFromRatePlanID).
CREATE PROCEDURE get_rates_detail(IN rateID INT)
BEGIN
    SELECT r.rateID, r.rateDisplayName, r.ratePlanID, rp.ratePlanDesc, r.roomClassID, r.propertyID, r.rateInterval,
           r.amount, r.componentAmount, r.packageID, r.derivedFromRateID, p.ratePlanID AS derivedFromRatePlanID,
           r.derivedOffsetAmount, r.derivedIsPercent
    FROM rate r
    LEFT JOIN rate p ON p.rateID = r.derivedFromRateID
    LEFT JOIN ratePlan rp ON rp.ratePlanID = r.ratePlanID
    WHERE r.rateID = rateID;
END//

-- A rate's seasons, in the column order of ERateSeason; status 1 keeps the active ones. Rate -1
-- gives the empty table RateEngine builds its one-night override season in.
CREATE PROCEDURE get_season_info_byrateid(IN RateID INT, IN status INT)
BEGIN
    SELECT s.rateID, s.propertyID, s.name, s.dateStart, s.dateEnd, s.daySunday, s.dayMonday, s.dayTuesday,
           s.dayWednesday, s.dayThursday, s.dayFriday, s.daySaturday, s.active, s.status, s.description,
           s.rateSeasonID, r.rateDisplayName AS rateName
    FROM rateSeason s
    JOIN rate r ON r.rateID = s.rateID
    WHERE s.rateID = RateID
      AND (status IS NULL OR s.active = status)
    ORDER BY s.dateStart;
END//

-- The property's ledger account of that name.
CREATE PROCEDURE get_ledgeraccount_by_property(IN propertyID INT, IN ledgerAccountName VARCHAR(100))
BEGIN
    SELECT l.ledgerAccountID AS ledgeraccountId, l.ledgerAccountName, l.ledgerAccountTypeID
    FROM ledgerAccount l
    WHERE l.propertyID = propertyID AND l.ledgerAccountName = ledgerAccountName;
END//

-- ==== PBX and POS interfaces ===================================================================

-- ==== Card tokens ==============================================================================

DELIMITER ;
