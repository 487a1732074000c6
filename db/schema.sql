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

-- ==== PBX and POS interfaces ===================================================================

-- ==== Card tokens ==============================================================================

DELIMITER ;
